/// <summary>
/// Exposes one shared, static table of integer counts keyed by string.
/// </summary>
internal class KeyCounter
    {
        /// <summary>
        /// No initializer, so this reads null until something assigns it.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, int> Counts;
    }
