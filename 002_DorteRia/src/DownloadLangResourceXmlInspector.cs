/*
 * Declares a component that Unity also runs in edit mode, with no members.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DownloadLangResourceXmlInspector : MonoBehaviour {
}
