/*
 * The in-game background (GamePlay_Main.Ingame_Background): the picture of the level's zone,
 * "BG2_stage_" and the three-digit stage as the world map names it, stretched to the screen's
 * orientation.
 */
using UnityEngine;

public class Background_Manager : MonoBehaviour
{
    public tk2dSprite Background_Img;

    public void Force_Start()
    {
        int stage = (GamePlayDatas.currentPlayLevel - 1) / 10 + 1;
        Background_Img.SetSprite("BG2_stage_" + stage.ToString("000"));
    }

    public void Background_Img_SetScale(string orientation)
    {
        float scale = orientation == "Portrait" ? 1f : (float)Screen.width / Screen.height;
        Background_Img.transform.localScale = new Vector3(scale, scale, 1f);
    }
}
