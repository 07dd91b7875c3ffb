/// <summary>
/// One ball's pins, its indexes in the frame and game, the running frame pins, and its strike or
/// spare flags.
/// </summary>
public class Throw 
{
    public int throwNum { get; set; }
    public int totalThrowNum { get; set; }

    public int frameNum { get; set; }

    public int throwScore { get; set; }
    public int frameScore { get; set; }

    public bool isStrike { get; set; }
    public bool isSpare { get; set; }
}
