/// <summary>
/// Single-method contract exposing TestCanvas for objects that can be asked to run it.
/// </summary>
public interface ICanvasTester
{
    void TestCanvas();
}
