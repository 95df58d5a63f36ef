using UnityEngine;

// As the name suggests, this class changes the shader at start
// I use this for showing stats in weapons menu, without a full image having the dark part
public class ChangeShaderStartScript : MonoBehaviour
{
    // Variables
    public string newShaderName;

    // Use this for initialization
    private void Start()
    {
        // Only null is checked; an empty or unknown name still reaches Shader.Find.
        if (newShaderName != null)
            this.transform.GetComponent<MeshRenderer>().material.shader = Shader.Find(newShaderName);
    }
}
