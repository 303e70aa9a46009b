/*
 * Switches the scene's lighting and the shaders on shared materials to match the quality level,
 * and switches again whenever that level changes.
 */
using UnityEngine;

public class QualitySetter : MonoBehaviour{
	public Shader mobileDiffuseDoubleUVShader;
	public Shader unlitDoubleUVShader;
	public Shader vertexLitShader;
	public Shader unlitShader;
	public Material capMainMat;
	public Material capLegsMat;
	public Material rocketMat;
	public Material[] roadMats;
	public Light directionalLight;


	private void Awake(){
		// These two shaders are looked up by name, which replaces any values set in the inspector.
		vertexLitShader = Shader.Find("Mobile/VertexLit (Only Directional Lights)");
		unlitShader = Shader.Find("Unlit/Texture");
	}

	private void Start(){
		SetForQuality();
		QualityManager.QualityChangedEvent += SetForQuality;
	}

	private void OnDestroy(){
		QualityManager.QualityChangedEvent -= SetForQuality;
	}

	/// <summary>
	/// Low turns off the directional light and gives the road and character materials unlit
	/// shaders; medium and high get the same lit setup.
	/// </summary>
	private void SetForQuality(){
		switch(QualityManager.currentLevel){
			case QualityManager.Level.Low:
				directionalLight.enabled = false;
				foreach(Material mat in roadMats){
					mat.shader = unlitDoubleUVShader;
				}
				capMainMat.shader = unlitShader;
				capLegsMat.shader = unlitShader;
				rocketMat.shader = unlitShader;
				break;
			case QualityManager.Level.Med:
			case QualityManager.Level.High:
				directionalLight.enabled = true;
				foreach(Material mat in roadMats){
					mat.shader = mobileDiffuseDoubleUVShader;
				}
				capMainMat.shader = vertexLitShader;
				capLegsMat.shader = vertexLitShader;
				rocketMat.shader = vertexLitShader;
				break;
		}
	}
}
