/*
 * Text mesh subclass that applies one uniform size to all three scale axes on Awake, and SetSize
 * can change it later. The serializable data subclass adds nothing to its base.
 */
using UnityEngine;

	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	[AddComponentMenu("Morgan/Text/tk2dTextMesh")]
	[ExecuteInEditMode]
	public class GHSpriteText : tk2dTextMesh, tk2dRuntime.ISpriteCollectionForceBuild
	{
		public float size = 1f;
		
        public void Awake()
        {
            SetSize(size);
        }
       
        public void SetSize(float iSize)
        {
            scale = new Vector3(iSize, iSize, iSize);
        }
	}
	
	[System.Serializable]
    public class GHtk2dTextMeshData : tk2dTextMeshData
    {
    }
