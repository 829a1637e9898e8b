/*
 * Sets this object's Image sprite at start to a French or English version, chosen by the system
 * language.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedImage : MonoBehaviour
{
    public Sprite EN_image;
    public Sprite FR_image;

    // Use this for initialization
    void Start()
    {
        Image image = GetComponent<Image>();
        if (image)
        {
            // A sprite left unset falls back to the Image's current sprite.
            if (!EN_image)
                EN_image = image.sprite;
            if (!FR_image)
                FR_image = image.sprite;
            
            image.sprite = Application.systemLanguage == SystemLanguage.French ? FR_image : EN_image;
        }
    }
}
