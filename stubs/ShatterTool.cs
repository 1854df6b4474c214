// Stand-in for ShatterToolkit's ShatterTool (a component of the third-party Shatter Toolkit): only the Index
// that FightManager sets on each food part; no shattering.
using UnityEngine;

namespace ShatterToolkit
{
    public class ShatterTool : MonoBehaviour
    {
        public int Index;
    }
}
