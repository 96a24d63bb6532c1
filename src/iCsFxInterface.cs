/// <summary>
/// Effect control: reset, play, stop, and scale by an adjustment value.
/// </summary>
public interface iCsFxInterface
{
    void RESET();
    void PLAY();
    void STOP();
    void SCALE(float ScaleAdjustmentValue);
}
