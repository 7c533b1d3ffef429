/*
 * Renders one frame from a camera into an off-screen texture at resWidth × resHeight, encodes it
 * as PNG and writes it to a timestamped file under a fixed folder. The file name is also kept in
 * lastScreenshot. If no camera is assigned, Start falls back to the main camera.
 */
using UnityEngine;
using System.IO;

public class ScreenShotCtrl : MonoBehaviour {

	public Camera myCamera;
	RenderTexture renderTexture;
    public int resWidth = 1024;
    public int resHeight = 768;
	string path = string.Empty;				//	스크린샷 저장 파일 경로
	public string lastScreenshot = string.Empty;

	void Start () {

        if(myCamera == null)
        {
            myCamera = Camera.main;
        }
    }

	public void TakeScreenShot () {
        path = "/mnt/sdcard/DCIM/";
        // 화면 캡처용 렌더 텍스춰를 획득
        int width = resWidth;
        int height = resHeight;
		// Each call creates a new render texture with a 24-bit depth buffer. This local hides the
		// field of the same name.
		RenderTexture renderTexture = new RenderTexture(width, height, 24);
		myCamera.targetTexture = renderTexture;
        // 캡처할 텍스춰 생성

        TextureFormat format = TextureFormat.RGB24;


        Texture2D texture = new Texture2D(width, height, format, false);
		// The camera must render while its targetTexture is set, and ReadPixels reads from
		// RenderTexture.active, so the target is set first, then Render, then activation, then the
		// read.
		myCamera.Render();
		
		// 활성화된 렌더텍스스에 출력
		RenderTexture.active = renderTexture;
		
		// 텍스춰 생성
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        // 더이상 필요하지 않은 렌더 텍스춰와 카메라를 해제
        myCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);
        byte[] bytes = texture.EncodeToPNG();
        Destroy(texture);

        // 인코딩한 파일을 파일로 저장
        string filename = ScreenShotName();
        System.IO.File.WriteAllBytes(filename, bytes);
    }

    public string ScreenShotName()
	{
		string name = string.Empty;
		// The timestamp has one-second resolution, so two shots in the same second share a name
		// and WriteAllBytes overwrites the first.
		name = string.Format("{0}/screen_{1}.png", path, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
		lastScreenshot = name;
		return name;
	}
}
