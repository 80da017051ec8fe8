/*
 * Plain per-tire effect state: last marks renderer and index, marks delta, last particle emitter
 * and time, slip time.
 */
using UnityEngine;
namespace EVP
{
    public class TireFxData
    {
        public TireMarksRenderer lastRenderer;
        public int lastMarksIndex= -1;
        public float marksDelta;

        public TireParticleEmitter lastEmitter;
        public float lastParticleTime = -1;

        public float slipTime;
    }
}
