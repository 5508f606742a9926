// Stand-in for 2D Toolkit (tk2d): sprites keep their sprite name and color, text meshes keep
// their text and color, camera anchors keep their settings, a scrollable area moves its
// content by Value, and a UI item is clicked by the host (SendMessage to its target).
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }
    string spriteName = "";
    public Color color { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;
    public int SortingOrder { get; set; }
    public int spriteId { get; set; }
    public string SpriteName => spriteName;
    public tk2dSpriteDefinition CurrentSprite => new tk2dSpriteDefinition { name = spriteName };
    public void SetSprite(string name) { spriteName = name ?? ""; }
    public void SetSprite(int id) { spriteId = id; }
    public Bounds GetBounds() => new Bounds(Vector3.zero, new Vector3(1, 1, 0));
    public Bounds GetUntrimmedBounds() => GetBounds();
    public void ForceBuild() { }
}
public class tk2dSprite : tk2dBaseSprite { }
public class tk2dSlicedSprite : tk2dBaseSprite { public Vector2 dimensions { get; set; } }
public class tk2dClippedSprite : tk2dBaseSprite { }


public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
    public Color color2 { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;
    public int maxChars { get; set; } = 30;
    public tk2dBaseSprite.Anchor anchor { get; set; }
    public float Spacing { get; set; }
    public void Commit() { }
    public void ForceBuild() { }
    /// <summary>The size the text would take: a blank placeholder font of 0.1 units a character and line.</summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        var lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (var l in lines) longest = System.Math.Max(longest, l.Length);
        return new Bounds(Vector3.zero, new Vector3(longest * 0.1f, lines.Length * 0.1f, 0));
    }
}

public class tk2dCameraSettings
{
    public float orthographicPixelsPerMeter = 100;
}

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 640;
    public int nativeResolutionHeight = 960;
    public tk2dCameraSettings CameraSettings { get; } = new tk2dCameraSettings();
    public Vector2 NativeResolution => new Vector2(nativeResolutionWidth, nativeResolutionHeight);
    public Vector2 TargetResolution => new Vector2(Screen.width, Screen.height);
    public float ZoomFactor { get; set; } = 1;
}
public class tk2dUICamera : MonoBehaviour
{
    /// <summary>The UI item under a screen point: each enabled UI camera casts a ray, the 2D camera first.</summary>
    public static tk2dUIItem Pick(Vector3 screenPoint)
    {
        var cameras = new System.Collections.Generic.List<tk2dUICamera>(FindObjectsOfType<tk2dUICamera>());
        cameras.Sort((a, b) => (b.GetComponent<tk2dCamera>() != null).CompareTo(a.GetComponent<tk2dCamera>() != null));
        foreach (var uiCamera in cameras)
        {
            if (!uiCamera.isActiveAndEnabled) continue;
            RaycastHit hit;
            if (Physics.Raycast(uiCamera.GetComponent<Camera>().ScreenPointToRay(screenPoint), out hit))
                return hit.collider.GetComponent<tk2dUIItem>();
        }
        return null;
    }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public tk2dBaseSprite.Anchor AnchorPoint { get; set; } = tk2dBaseSprite.Anchor.MiddleCenter;
    public Vector2 AnchorOffsetPixels { get; set; }
    public bool AnchorToNativeBounds { get; set; }
    public Camera AnchorCamera { get; set; }
    public tk2dCamera AnchorTk2dCamera { get; set; }
}

public class tk2dUIScrollbar : MonoBehaviour
{
    public Transform thumbTransform;
    public float Value { get; set; }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }
    public Transform contentContainer;
    public tk2dUIScrollbar scrollBar;
    public Axes scrollAxes = Axes.YAxis;
    float value;
    public float ContentLength { get; set; }
    public float VisibleAreaLength { get; set; } = 10;
    /// <summary>Where a finger that came down over the area (its box collider) last was, in world units.</summary>
    Vector3? dragFrom;

    /// <summary>A drag over the area moves the content with the finger, as tk2d does; Value follows it.</summary>
    void Update()
    {
        if (Input.touchCount == 0 || contentContainer == null) return;
        var box = GetComponent<BoxCollider>();
        if (box == null) return;
        var touch = Input.GetTouch(0);
        var at = Camera.main.ScreenToWorldPoint(touch.position);
        if (touch.phase == TouchPhase.Began)
        {
            var local = transform.InverseTransformPoint(at) - box.center;
            dragFrom = Mathf.Abs(local.x) <= box.size.x / 2 && Mathf.Abs(local.y) <= box.size.y / 2 ? at : (Vector3?)null;
        }
        else if (dragFrom.HasValue)
        {
            float length = Mathf.Max(0.0001f, ContentLength - VisibleAreaLength);
            float moved = scrollAxes == Axes.YAxis ? at.y - dragFrom.Value.y : dragFrom.Value.x - at.x;
            Value = value + moved / length;
            dragFrom = touch.phase == TouchPhase.Ended ? (Vector3?)null : at;
        }
    }
    /// <summary>0 shows the start of the content, 1 its end; the content moves to match.</summary>
    public float Value
    {
        get => value;
        set
        {
            this.value = Mathf.Clamp01(value);
            if (contentContainer == null) return;
            float offset = Mathf.Max(0, ContentLength - VisibleAreaLength) * this.value;
            var p = contentContainer.localPosition;
            contentContainer.localPosition = scrollAxes == Axes.YAxis ? new Vector3(p.x, offset, p.z) : new Vector3(-offset, p.y, p.z);
        }
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnClickMethodName = "";
    public string SendMessageOnReleaseMethodName = "";
    /// <summary>The finger comes down on the item.</summary>
    public void SimulateDown() => Send(SendMessageOnDownMethodName);
    /// <summary>The finger leaves the item.</summary>
    public void SimulateRelease() => Send(SendMessageOnReleaseMethodName);
    void Send(string method)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method))
            sendMessageTarget.SendMessage(method, this, SendMessageOptions.DontRequireReceiver);
    }
    public event Action OnClick;
    public event Action<tk2dUIItem> OnClickUIItem;
    /// <summary>A click: the events, then the message to the target, as tk2d sends it.</summary>
    public void SimulateClick()
    {
        OnClick?.Invoke();
        OnClickUIItem?.Invoke(this);
        Send(SendMessageOnClickMethodName);
    }
}
public class tk2dUITweenItem : MonoBehaviour
{
    public Vector3 onDownScale = new Vector3(0.9f, 0.9f, 0.9f);
    public float tweenDuration = 0.1f;
}
