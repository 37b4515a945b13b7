/*
 * An empty component that adds no behaviour to its object.
 */
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
}
