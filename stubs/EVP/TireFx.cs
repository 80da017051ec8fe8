// Stand-ins for the vehicle physics asset's tire effect components: empty, as only their types are used.
using UnityEngine;

namespace EVP
{
    public class TireMarksRenderer : MonoBehaviour { }
    public class TireParticleEmitter : MonoBehaviour { }
}
