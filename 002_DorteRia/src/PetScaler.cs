/*
 * Each frame, shrinks this object and raises its local y as its world x moves away from zero, and
 * scales three named children by a steeper factor that reaches zero sooner.
 */
using UnityEngine;

public class PetScaler : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        ScalePet();
        float scale = GetScale();
        ScaleBoard(scale);
        ScaleDescription(scale);
        ScaleUse(scale);
	}

    float GetScale()
    {
        float xOffset = Mathf.Abs(transform.position.x);
        // Offsets up to 0.1 count as centred, so scale stays 1; at x=0.15 the scale is 0.25, and
        // from 0.2 on it is 0.
        if (xOffset <= 0.1f)
        {
            xOffset = 0;
        }
        float scale = 1 - xOffset * 5;
        if (scale < 0) scale = 0;
        return scale;
    }

    void ScaleDescription(float _scale)
    {
        // Scales the child named "Use".
        transform.FindChild("Use").localScale = new Vector3(_scale, _scale, 1);
    }

    void ScaleUse(float _scale)
    {
        transform.FindChild("Description_Root").localScale = new Vector3(_scale, _scale, 1);
    }

    void ScaleBoard(float _scale)
    {
        transform.FindChild("Friend_info").localScale = new Vector3(_scale, _scale, 1);
    }

    void ScalePet()
    {
        float xOffset = Mathf.Abs(transform.position.x);
        // For example, x=2 gives scale 0.56 and a y offset of 0.26.
        float scale = 1 - xOffset * 0.22f;
        float offset = xOffset * 0.13f;
        if (scale < 0) scale = 0;
        transform.localScale = new Vector3(scale, scale, 1);
        transform.localPosition = new Vector3(transform.localPosition.x, offset, transform.localPosition.z);
    }
}
