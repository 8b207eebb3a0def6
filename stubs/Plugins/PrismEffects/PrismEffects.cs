// Stands in for the Prism camera effects plug-in (bloom), which the scripts only switch on and off.
// Global namespace, as bloomSetting.cs names it. Nothing is drawn.
using UnityEngine;

public class PrismEffects : MonoBehaviour { }
