/// <summary>
/// Once stops at the end, Loop starts over, PingPong turns back.
/// </summary>
public enum SplineWalkerMode {
    Once,
    Loop,
    PingPong
}
