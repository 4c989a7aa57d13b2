/*
 * Scales its RectTransform by Ratios' height factor at Start; needs Ratios.Initialize first.
 */
using UnityEngine;

[AddComponentMenu("Spine/UI/Spine Resize")]
[RequireComponent(typeof(RectTransform))]
public class SpineResize : MonoBehaviour
{
  void Start(){
    Ratios.SetRectTransformScale(GetComponent<RectTransform>());
  }
}
