/*
 * A MonoBehaviour with a public static instance field and no other members.
 */
using UnityEngine;

using Firebase.Analytics;
using Facebook.Unity;

public class WWWManager : MonoBehaviour
{
	// the singleton
	public static WWWManager instance;
}
