/// <summary>
/// Wraps a delegate stepped with the animation time; Update returns whatever bool the delegate
/// returns.
/// </summary>
public class LinkedAnimation
{
    public delegate bool AnimationRunning(float animationTime);
    public AnimationRunning animation;

    public LinkedAnimation(AnimationRunning running)
    {
        animation = running;
    }

    public bool Update(float animationTime)
    {
        return animation(animationTime);
    }
}
