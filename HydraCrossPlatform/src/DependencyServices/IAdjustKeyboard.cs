namespace HydraCrossPlatform.DependencyServices
{
    /// <summary>
    /// Platform contract for resizing the window around the soft keyboard.
    /// </summary>
    public interface IAdjustKeyboard
    {
        void AdjustWindowBounds(bool pAdjust);
    }
}
