namespace CleanProject.Scripts.Core.Push.Text
{
    /// <summary>
    /// A set of notification texts; each implementation fills its own in SetTexts.
    /// </summary>
    public abstract class AbstractTextData
    {
        protected abstract void SetTexts();
    }
}
