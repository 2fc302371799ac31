/*
 * Stores a DIFFICULT value on its GameObject.
 */
using UnityEngine;

public class Difficult : MonoBehaviour {
	public DIFFICULT difficult;
}
