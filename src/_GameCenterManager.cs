/*
 * Empty subclass of Prime31's MonoBehaviourGUI with no members of its own.
 */
using UnityEngine;

using Prime31;

public class _GameCenterManager : MonoBehaviourGUI {

}
