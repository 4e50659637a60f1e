// Stand-in for the 2DxFX gray-scale effect component (_2dxFX_GrayScale): the shader that draws its
// object in gray while enabled. Nothing is drawn here; only `enabled` (inherited) is used.
using UnityEngine;

public class _2dxFX_GrayScale : Behaviour
{
}
