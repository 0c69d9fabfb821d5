/*
 * Shows the pig's active bonus as an on-screen indicator built from three sprites of one atlas:
 * the CBonusesGui quad, a faded background, and a CBonusGuiSprite whose quad is cropped vertically
 * to show how much of the countdown has passed. updateBonus picks frames and visibility from
 * pig.getCurrentBonus(). resetProgress starts a countdown, and process, run each frame, advances
 * it and drives a short grow-and-shrink pulse. Position and scale changes on the main quad are
 * forwarded to both children, so all three move and pulse together.
 */
using UnityEngine;

/// <summary>
/// A sprite whose current frame can be shown only in part. setProgress rewrites that frame's mesh
/// from saved copies of its original geometry, and onWillChangeFrame restores the original before
/// another frame becomes current.
/// </summary>
public class CBonusGuiSprite : CAnimateSprite 
{
   public CBonusGuiSprite(){}
   
   // Загрузка данных для спрайта
   public void createFromFiles(string spriteFileName, string textureFileName) {
      ResourcesMgr.SResource spriteResource = ResourcesMgr.getResource(spriteFileName);
      SpriteData sprite = spriteResource.sprite;
      RszTexture texture = ResourcesMgr.getResource(textureFileName).texture;
      meshes = sprite.buildMeshesNxN(textureFileName, 2);
      tex = texture.orignTex;
      setFrame(0);
      // 1.0 is the full, uncropped height, so a first setProgress within 0.01 of it only saves the
      // original geometry and leaves the mesh as built.
      lastProgress = 1.0f;
   }

   // Освобождение памяти
   public override void release() {
      if (meshes != null) {
         for (int i=0; i<meshes.Length; i++) {
            Object.Destroy(meshes[i]);
         }
         meshes = null;
      }
      tex = null;
      base.release();
   }

   // Возвращает количество фреймов
   public override int getFramesCount() {
      return meshes.Length;
   }

   // Устанавливает текущий прогресс
   public void setProgress(float prog) {
      // The originals are copied once per current frame and every later call starts from them, so
      // cropping never compounds; onWillChangeFrame clears them again.
      if (vertexes == null) {
         // при первом вызове сохраняем текущие вершины и координаты текстуры
         vertexes = new Vector3[meshes[getCurrentFrame()].vertices.Length];
         for (int i = 0; i < vertexes.Length; i++) {
            vertexes[i] = meshes[getCurrentFrame()].vertices[i];
         }
         texCoords = new Vector2[meshes[getCurrentFrame()].uv.Length];
         for (int i = 0; i < texCoords.Length; i++) {
            texCoords[i] = meshes[getCurrentFrame()].uv[i];
         }
      }
      // A change under 0.01 from the last applied value leaves the mesh untouched: 0.500 followed
      // by 0.505 rewrites nothing.
      if (Mathf.Abs(lastProgress-prog) >= 0.01f) {
         lastProgress = prog;
         // если прогресс изменился
         // берём данные, сохраняимые при первом вызове
         Vector3[] newVertexes = new Vector3[vertexes.Length];
         for (int i = 0; i < newVertexes.Length; i++) {
            newVertexes[i] = vertexes[i];
         }
         Vector2[] newTexCoords = new Vector2[texCoords.Length];
         for (int i = 0; i < newTexCoords.Length; i++) {
            newTexCoords[i] = texCoords[i];
         }
         // меняем координаты текстуры и вершин
         float addY = (newVertexes[1].y - newVertexes[0].y)*prog;
         newVertexes[1].y = newVertexes[0].y + addY;
         newVertexes[3].y = newVertexes[2].y + addY;
         addY = (newTexCoords[1].y - newTexCoords[0].y)*prog;
         newTexCoords[1].y = newTexCoords[0].y + addY;
         newTexCoords[3].y = newTexCoords[2].y + addY;
         meshes[getCurrentFrame()].uv = newTexCoords;
         meshes[getCurrentFrame()].vertices = newVertexes;
      }
   }

   // обработчик, вызываемый перед сменой фрейма
   protected override void onWillChangeFrame(int newFrameNum) {
      // Puts the uncropped geometry back on the outgoing frame and drops the saved copies, so the
      // next setProgress saves the new frame's own vertices; lastProgress returns to 1.0 to match.
      // Skips when nothing was saved or getCurrentFrame() is negative.
      if (vertexes != null && getCurrentFrame() >= 0) {
         // возвращаем обратно вершины и координаты кодинат текущего мэша
         meshes[getCurrentFrame()].vertices = vertexes;
         meshes[getCurrentFrame()].uv = texCoords;
         vertexes = null;
         lastProgress = 1.0f;
      }
   }

   // возвращает ссылку на меш по его индексу
   protected override Mesh getMesh(int index) {
      return meshes[index];
   }

   // возвращает ссылку на текстуру
   protected override Texture2D getTexture() {
      return tex;
   }

   //исходные вершины 
   private Vector3[] vertexes = null;
   //исходные координаты текстуры
   private Vector2[] texCoords = null;
   //Меши прогресса
   private Mesh[] meshes = null;
   //Текстура прогресса
   private Texture2D tex = null;
   //последний отрисованный прогресс
   float lastProgress;
}

/* класс отображения бонусов на колёсиках */
public class CBonusesGui : CQuadSprite
{
   // -- состояние --
   private enum E_STATE {
      NONE = 0,   // отдыхаем
      TO_MAX,     // наращивание максимального размера
      TO_MIN      // уменьшение до минимального размера
   }

   //максимальное значение на которое увеличивается надпись
   private const float MAX_SCALE = 1.2f;
   //скорость увеличения
   private const float SCALE_VELOCITY = 2.0f;
   //свин
   public CPig pig;

   //закрашивающийся прогресс
   private CBonusGuiSprite progress;
   //фон бонуса
   private CQuadSprite backgr;

   //текущее состояние
   private E_STATE state;
   //оставшееся время
   private float leftTime;
   //суммарное время
   private float sumTime;
   //был ли произведен скейл до конца
   private bool scaled;

   public CBonusesGui(){}

   /* Создание */
   public void create() {
      /* подгружаем спрайты */
      createFromFiles(ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME);
      setFrame(12);
      ignoreCamera = true;
      transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TSR;
      backgr = new CQuadSprite();
      backgr.createFromFiles(ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME);
      backgr.setFrame(14);
      backgr.alphaColor = 0.35f;
      backgr.ignoreCamera = true;
      backgr.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TSR;
      progress = new CBonusGuiSprite();
      progress.createFromFiles(ResConfig.BUTTONS_LEVEL_SPRITE_FILENAME, ResConfig.BUTTONS_LEVEL_IMAGE_FILENAME);
      progress.setFrame(14);
      progress.ignoreCamera = true;
      progress.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TSR;
      /* выстравляем на экране */
      setPosite(RenderMgr.getWidth()-getWidth()*1.66f, RenderMgr.getHeight()-getHeight()*0.58f);
      progress.showed = false;
      backgr.showed = false;
      showed = false;
      state = E_STATE.NONE;
      scaled = true;
      progress.setProgress(0.5f);
   }

   //Освобождение памяти
   public override void release() {
      base.release();
      progress.release();
      backgr.release();
   }

   //отрисовка
   public override void draw() {
      base.draw();
      backgr.draw();
      progress.draw();
   }

   //обновление данных о бонусе
   public void updateBonus() {
      // Every call starts a pulse from the current scale. The RESETOR branch cancels it, while the
      // last branch keeps TO_MAX, so the hidden sprites still pulse.
      state = E_STATE.TO_MAX;
      scaled = true;
      // The three bonus branches differ only in the atlas frame (13, 14, 15) given to progress and
      // background. leftTime 0 with sumTime 1 keeps the bar full and isProgressDone true until
      // resetProgress runs.
      if (pig.getCurrentBonus() == ObjectTypes.E_BONUS_TYPE.ICE) {
         progress.showed = true;
         backgr.showed = true;
         showed = true;
         progress.setFrame(13);
         backgr.setFrame(13);
         sumTime = 1.0f;
         leftTime = 0.0f;
      } else if (pig.getCurrentBonus() == ObjectTypes.E_BONUS_TYPE.JELLY) {
         progress.showed = true;
         backgr.showed = true;
         showed = true;
         progress.setFrame(14);
         backgr.setFrame(14);
         sumTime = 1.0f;
         leftTime = 0.0f;
      } else if (pig.getCurrentBonus() == ObjectTypes.E_BONUS_TYPE.BOLETUS) {
         progress.showed = true;
         backgr.showed = true;
         showed = true;
         progress.setFrame(15);
         backgr.setFrame(15);
         sumTime = 1.0f;
         leftTime = 0.0f;
      } else if (pig.getCurrentBonus() == ObjectTypes.E_BONUS_TYPE.RESETOR) {
         progress.showed = false;
         backgr.showed = false;
         showed = false;
         state = E_STATE.NONE;
         scaled = true;
      } else {
         progress.showed = false;
         backgr.showed = false;
         showed = false;
      }      
   }

   //обработка
   public override void process() {
      // Counts down only while the pig holds a bonus. leftTime is reduced only while positive, so
      // once it drops below zero it stays there.
      base.process();
      if (pig.getCurrentBonus() != ObjectTypes.E_BONUS_TYPE.NONE) {
         // если бонус активен
         if (leftTime > 0) {
            leftTime -= Time.deltaTime;
         }
         // Trace with sumTime 1 after resetProgress: dt 0.3 gives leftTime 0.7 and progress 0.3.
         // Going from 0.1, the next step gives -0.2, so the else branch fires one pulse and fills
         // the bar, and later frames only refill it. An exact 0.0 stays in this branch, fills the
         // bar and fires no pulse.
         if (leftTime >= 0.0f) {
            progress.setProgress(1.0f-(leftTime/sumTime));
         } else {
            if (!scaled) {
               state = E_STATE.TO_MAX;
               scaled = true;
            }
            progress.setProgress(1.0f);
         }
      }
      // At SCALE_VELOCITY 2 per second, the 0.2 rise to MAX_SCALE takes 0.1 s and the fall takes
      // another 0.1 s. The two checks are separate ifs, so the frame that reaches MAX_SCALE
      // already starts shrinking.
      if (state == E_STATE.TO_MAX) {
         float scaleValue = getScaleX() + Time.deltaTime*SCALE_VELOCITY;
         if (scaleValue < MAX_SCALE) {
            setScale(scaleValue, scaleValue);
         } else {
            setScale(MAX_SCALE, MAX_SCALE);
            state = E_STATE.TO_MIN;
         }
      }
      if (state == E_STATE.TO_MIN) {
         float scaleValue = getScaleX() - Time.deltaTime*SCALE_VELOCITY;
         if (scaleValue > 1.0f) {
            setScale(scaleValue, scaleValue);
         } else {
            setScale(1.0f, 1.0f);
            state = E_STATE.NONE;
         }
      }
   }

   // возвращает закончилась ли полоска прогресса
   public bool isProgressDone() {
      return leftTime <= 0.0f;
   }
   

   //возобновляем прогресс
   public void resetProgress() {
      // Arms the single end pulse that process fires once leftTime goes negative.
      leftTime = sumTime;
      scaled = false;
      progress.setProgress(0.0f);
   }

   //сохранение промежуточного состояния
   public void saveToWriter(System.IO.BinaryWriter bin) {
      bin.Write((double)leftTime);
   }

   //восстановление промежуточного состояния
   public void loadFromReader(System.IO.BinaryReader bin, int rmsVersion) {
      leftTime = (float)bin.ReadDouble();
      progress.setProgress(1.0f-leftTime/sumTime);
   }

   //обработерик смещения
   protected override void onChangePosite() {
      base.onChangePosite();
      backgr.setPosite(getPosite());
      progress.setPosite(getPosite());
   }

   //обработка изменения увеличения
   protected override void onChangeScale() {
      base.onChangeScale();
      // This forwarding is what makes the pulse in process scale the background and progress
      // together with the main quad.
      backgr.setScale(getScale());
      progress.setScale(getScale());
   }
}
