/// <summary>
/// A GroundDetector subtype that adds nothing, so it behaves the same.
/// </summary>
public class GroundDetectorComplex : GroundDetector
{
}
