/*
 * Holds two private lists of picture GameObjects, one used and one unused.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Picture_Root
{
    List<GameObject> usedPicturesList = new List<GameObject>();
    List<GameObject> unusedPicturesList = new List<GameObject>();
}
