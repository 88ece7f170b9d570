/*
 * On click, reads an "x:y" pair from the label and takes the kingdom from the player's city
 * location. A toast rejects coordinates outside the target map's tile grid or an unreachable
 * kingdom; otherwise the map moves there and popups and the open dialog close. Outside PVP or pit
 * mode, the mode switch and the move run inside the cloud-cover callback.
 */
#region

using UI;
using UnityEngine;

#endregion

[RequireComponent(typeof (UILabel))]
public class CoordinateComponent : MonoBehaviour {
    private void OnClick() {
        UILabel label = GetComponent<UILabel>();
        // Text without a colon is ignored; a part that fails to parse becomes 0, so "12:ab" goes
        // to 12:0.
        string[] coordinate = label.text.Split(':');
        if (coordinate.Length > 1) {
            long posX = 0;
            long.TryParse(coordinate[0], out posX);
            long posY = 0;
            long.TryParse(coordinate[1], out posY);
            long k = PlayerData.inst.CityData.Location.K;

            GoToTargetPlace(k, posX, posY);
        }
    }

    protected void GoToTargetPlace(long k, long x, long y) {
        // 野外越界判断
        if (!MapUtils.IsPitWorld(k)) {
            // The valid range is 0 up to, but not including, the tile count on each axis.
            if (x < 0 || x >= (int)PVPMapData.MapData.TilesPerKingdom.x || y < 0 ||
                y >= (int)PVPMapData.MapData.TilesPerKingdom.y) {
                UIManager.inst.toast.Show(Utils.XLAT("toast_chat_share_coordinates_invalid"));
                return;
            }
        }

        // 深渊越界判断
        if (MapUtils.IsPitWorld(k)) {
            if (x < 0 || x >= (int)PitMapData.MapData.TilesPerKingdom.x || y < 0 ||
                y >= (int)PitMapData.MapData.TilesPerKingdom.y) {
                UIManager.inst.toast.Show(Utils.XLAT("toast_chat_share_coordinates_invalid"));
                return;
            }
        }

        if (!MapUtils.CanGotoTarget(k)) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_kingdom_target_different_kingdom"), null, 3f, true);
            return;
        }

        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PitMode &&
            GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode) {
            UIManager.inst.Cloud.CoverCloud(() => {
                GameEngine.Instance.CurrentGameMode = MapUtils.IsPitWorld(k) ? GameEngine.GameMode.PitMode : GameEngine.GameMode.PVPMode;
                PVPSystem.Instance.Map.GotoLocation(new Coordinate(k, x, y));
            });
        } else {
            PVPSystem.Instance.Map.GotoLocation(new Coordinate(k, x, y));
        }


        // These closes don't wait for the cloud callback above.
        UIManager.inst.CloseAllPopup(); // 清楚面板
        UIManager.inst.CloseDlg();

    }
}
