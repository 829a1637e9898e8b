namespace Velvotra
{
    /// <summary>
    /// Describes a state transition which may be safe or may force an overwrite
    /// </summary>
    public enum StateTransition { Safe, Overwrite }
}
