/*
 * Two boolean flags, both initially true, shared through the Singleton base.
 */
using UnityEngine;

public class FlagManager : Singleton<FlagManager> {

	public bool isFirstEventNotiPoup = true;
	public bool isFirstPMATourNotiPoup = true;
}
