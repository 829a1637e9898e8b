namespace Alteren
{
    /// <summary>
    /// All the possible game states
    /// </summary>
    public enum FSMStates
    {
        /// <summary>
        /// Underlying values follow declaration order, so reordering changes serialized states.
        /// </summary>
        Loading,
        StartMenu,
        Instructions,
        Playing,
        Paused,
        End1,
        End2
    }
}
