/*
 * Each ToggleMaterial call moves to the next material in materialz, wrapping to the first, and
 * puts it on the target's renderer.
 */
using UnityEngine;

public class GrassMaterialToggle : MonoBehaviour
{
    public Material[] materialz;
    /// <summary>
    /// Static, so all instances share one position.
    /// </summary>
    static public int index=0;

    public GameObject target;

    public void ToggleMaterial()
    {
        if(materialz != null && materialz.Length > 0)
        {
            index++;

            if (index >= materialz.Length)
            {
                index = 0;
            }

            target.GetComponent<Renderer>().material = materialz[index];
        }
    }
}
