/*
 * Defines four named capitalization modes as an enum, with values numbered from zero.
 */
using UnityEngine;
using UnityEngine.UI;

public enum Capitalization
{
	Normal,
	Upper,
	Lower,
	FirstCapitalized
}
