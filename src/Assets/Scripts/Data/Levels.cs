using System;
using System.Collections.Generic;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Every saved level, by its key.
    /// </summary>
    [Serializable]
    public class Levels
    {
        public Dictionary<string, Level> Data { get; set; } = new Dictionary<string, Level>();
    }
}
