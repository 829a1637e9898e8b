/// <summary>
/// How an anchor's two handles relate: Free leaves them alone, Aligned keeps them on one line with
/// their own lengths, Mirrored makes them exact mirrors.
/// </summary>
public enum BezierControlPointMode {
    Free,
    Aligned,
    Mirrored
}
