using System.Collections.Generic;
using DB;

namespace March
{
    /// <summary>
    /// Keeps the marches on the world map by id and the missile each march last shot; the map draws
    /// them.
    /// </summary>
    public class MarchSystem
    {
        public enum MissileType
        {
            none,
            ranged,
            artyfar
        }

        public Dictionary<long, March> marches = new Dictionary<long, March>();

        public Dictionary<long, MissileType> missiles = new Dictionary<long, MissileType>();

        public void DisposeMarch(long marchId)
        {
            marches.Remove(marchId);
        }

        public void PlayAttackVFX(MissileType type, MarchData marchData)
        {
            missiles[marchData.marchId] = type;
        }

        public void StopMissileShoot(MissileType type, int shooterId)
        {
        }
    }
}
