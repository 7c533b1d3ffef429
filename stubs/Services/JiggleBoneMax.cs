// Stand-in for the third-party bone-jiggle effect; the scripts only switch it on and off.
using UnityEngine;

public class JiggleBoneMax : MonoBehaviour
{
}
