/// <summary>
/// A value that ping-pongs between 0 and 1 over interval per direction, then passes through a
/// quadratic in-out easing.
/// </summary>
public class FloatPingPong
{
    private float time = 0;
    public float interval;
    private float direction = 1;

    public FloatPingPong(float interval)
    {
        this.interval = interval;
        this.Reset();
    }

    public float Value
    {
        get
        {
            return Easings.QuadraticEaseInOut(this.time);
        }
    }

    public void Reset()
    {
        direction = 1;
        time = 0;
    }

    public void Tick(float delta)
    {
        // For example, with interval 2 each Tick of 0.5 moves time by 0.25. Time can overshoot
        // past 1 or below 0 before the direction flips on the same tick.
        time += delta / this.interval * this.direction;

        if(time > 1 && direction > 0)
        {
            this.direction = -1;
        }

        if(time < 0 && direction < 0)
        {
            this.direction = 1;
        }
    }
}
