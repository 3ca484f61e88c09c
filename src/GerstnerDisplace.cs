/*
 * Same global displacement keyword switching as Displace, under another component name.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(WaterBase))]
public class GerstnerDisplace : Displace
{}
