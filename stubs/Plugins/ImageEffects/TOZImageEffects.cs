// Stands in for TOZ.ImageEffects, a camera post-processing plug-in: the vignette and vintage effects,
// which the scripts only switch on and off. Nothing is drawn.
using UnityEngine;

namespace TOZ.ImageEffects
{
    public class PP_Vignette : MonoBehaviour { }
    public class PP_Vintage : MonoBehaviour { }
}
