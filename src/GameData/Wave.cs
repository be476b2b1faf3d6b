namespace GameData
{
    using System;
    using System.Collections.Generic;
    using Core;
    using Core.Enums;

    /// <summary>
    /// Spawn description for one wave of enemies.
    /// </summary>
    public class Wave
    {
        /// <summary>
        /// Уникальный ключ для волны
        /// </summary>
        public Guid Code { get; }
        
        /// <summary>
        /// Время спавна после начала игры
        /// </summary>
        public float SpawnTimeFromStartSec { get; set; }
        
        /// <summary>
        /// Количество орков по ключу (код орка)
        /// </summary>
        public Dictionary<string, int> OrxCount { get; set; }
        
        /// <summary>
        /// Локация спавна волны
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// Звук информирующий о начале волны
        /// </summary>
        public string WaveAudioClip { get; set; }
        
        /// <summary>
        /// Уровень(сложность) волны
        /// </summary>
        public WaveType Level { get; set; }
        
        public Wave()
        {
            // A new Guid on every construction, so two identical waves never share a key.
            Code = Guid.NewGuid();
        }
    }
}
