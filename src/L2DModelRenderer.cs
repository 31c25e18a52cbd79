/*
 * Loads a Live2D model from its moc asset, texture list and motion assets, and draws it through
 * the object's transform. It runs in edit mode too, where Update only refreshes the matrix and
 * parameters. In play mode, each frame restarts a motion when the queue is done, applies it, then
 * draws if RenderEnable is set. Motion file 0 serves as the idle motion, and SetMotionToStart lets
 * callers start any other file by index.
 */
using UnityEngine;
using live2d;

[ExecuteInEditMode]
public class L2DModelRenderer:MonoBehaviour
{
  public bool SceneViewEnabled = true;

  public TextAsset m_mocFile;
  public Texture2D[] m_textureFiles;
  public TextAsset[] m_motionFiles;

  Live2DModelUnity m_live2DModel;
  Live2DMotion m_motion;
  Live2DMotion m_motionIdle;
  MotionQueueManager m_motionMgr;
  Matrix4x4 m_live2DCanvasPos;

  Transform m_transform;

  public int MotionLength
  {
    get { return m_motionFiles.Length; }
  }

  //フレームで描画するかどうか
  public bool RenderEnable
  {
    get; set;
  }

  void Awake()
  {
    RenderEnable = true;
  }

	void Start()
  {
    // Turned off at start, so OnRenderObject draws nothing once the component is running.
    SceneViewEnabled = false;
    m_transform = GetComponent<Transform>();

    Live2D.init();
    FileLoad();
  }

  void FileLoad()
  {
    // モデルのロード
    m_live2DModel = Live2DModelUnity.loadModel(m_mocFile.bytes);
    m_live2DModel.setRenderMode(1);

    // テクスチャのバインド
    for (int i = 0; i < m_textureFiles.Length; i++)
    {
      m_live2DModel.setTexture(i, m_textureFiles[i]);
    }

    // キャンバス領域設定
    float modelWidth = m_live2DModel.getCanvasWidth();
    // Maps a square from 0 to the canvas width on both axes. Because bottom is modelWidth and top
    // is 0, y grows downward.
    m_live2DCanvasPos = Matrix4x4.Ortho(0, modelWidth,
       modelWidth, 0, -50.0f, 50.0f);


    // モーションの初期化
    m_motionMgr = new MotionQueueManager();
    m_motionIdle = Live2DMotion.loadMotion(m_motionFiles[0].bytes);
    m_motion = m_motionIdle;
  }

  /**
	 * モデルパラメータを更新して描画する
	 */
  void Update()
  {
    // Loads on demand whenever no model is held yet.
    if (m_live2DModel == null)
    {
      FileLoad();
    }

    // 行列の計算式 [ワールド行列]x[キャンバス行列]
    m_live2DModel.setMatrix(m_transform.localToWorldMatrix * m_live2DCanvasPos);

    // Outside play mode, parameters are refreshed but no motion is queued and nothing is drawn
    // here.
    if (!Application.isPlaying)
    {
      m_live2DModel.update();	// 実際のパラメータ更新
      return;
    }



    if (m_motionMgr.isFinished())
    {
      // A finished non-idle motion is replaced by a fresh load of motion 0. Otherwise the idle
      // motion is started again.
      if (m_motion != m_motionIdle)
      {
        m_motion = Live2DMotion.loadMotion(m_motionFiles[0].bytes);
      }
      m_motionMgr.startMotion(m_motion, false);
    }

    // --------Live2Dの更新--------
    m_motionMgr.updateParam(m_live2DModel);	// モーションによる更新
    m_live2DModel.update();	// 実際のパラメータ更新

    //------Live2D描画--------
    if (RenderEnable){
      m_live2DModel.draw();	// 描画コールバック
    }
  }

  void OnRenderObject()
  {
    if (SceneViewEnabled)
      m_live2DModel.draw();	// 描画コールバック
  }

  /// <summary>
  /// motionNum must index m_motionFiles. The new motion starts at once through the queue.
  /// </summary>
  public void SetMotionToStart(int motionNum)
  {
    m_motion = Live2DMotion.loadMotion(m_motionFiles[motionNum].bytes);
    m_motionMgr.startMotion(m_motion, false);
  }

}
