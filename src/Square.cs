/*
 * An empty component. Buildable cells are found by their Square0/Square1 tags instead.
 */
using UnityEngine;

public class Square : MonoBehaviour {
}
