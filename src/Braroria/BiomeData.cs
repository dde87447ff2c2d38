/*
 * Defines four temperature thresholds, ten apart, from freezing at 10 to hot at 40.
 */
using UnityEngine;

namespace Braroria {
    public class BiomeData
    {
        public const int FreezingTemperature = 10;
        public const int ColdTemperature = 20;
        public const int WarmTemperature = 30;
        public const int HotTemperature = 40;
    }
}
