namespace telronix
{
    /// <summary>
    /// Current life-cycle phase for a game screen.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// A screen moves on through Active, then TransitionOff, then Hidden.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
