/*
 * Keeps the game's static table of zones and levels and the player's progress through them, and
 * persists that progress to a binary save file. init must run first: it allocates six zones of
 * twenty levels, fills zone themes, level file names and tutorial numbers, resets the current
 * position, and then calls loadData. loadData overwrites the defaults from the save file and is
 * the only place that enables saving. Gameplay code moves the current position with setLast,
 * records results through setLastLevelScore or unlockLevel, and calls saveData, which writes the
 * whole table in the layout loadData reads back. Per-level records keep best values, and negative
 * stars mark a locked level.
 */
using System.IO;

/* Файл описания уровней и эпизодов */
public class LevelsData
{
   // -- структура описывающая свойства уровня --
   public struct SLevelData
   {
      public string fileName;
      /// <summary>
      /// -1 means locked, 0 means unlocked with no stars yet, and higher values are stars earned.
      /// The sum helpers skip negatives, and a level counts as finished at 3.
      /// </summary>
      public int starsCount;
      /// <summary>
      /// Best score so far; setLastLevelScore only raises it.
      /// </summary>
      public int score;
      /// <summary>
      /// Best (smallest) time. 9999 is the value of a level with no recorded time, so any real time
      /// replaces it.
      /// </summary>
      public float time;
      /// <summary>
      /// Fewest touches, with the same 9999 starting value as time.
      /// </summary>
      public int touchesCount;
      public int tutorial; //-1 -- нет обучения; иначе номер обучения
      public string tutorialDescr; //нижний футер обучения
   };

   // -- структура описывающая свойства зоны --
   public struct SZoneData
   {
      public string name; //имя зоны, для вывода в игре
      /// <summary>
      /// Stars needed to reach the zone; the values set in init rise from 0 to 200.
      /// </summary>
      public int unlockStarsCount; //кол-во звёзд до достижения зоны
      public LevelMgr.STheme theme; //ресурсы с текстурами
   };

   // -- версия мета данных -- 
   private const int FORMAT_VERSION = 6;

   // -- пройденные туториали --
   public static bool tutorialBoletus = false;
   public static bool tutorialJelly = false;
   public static bool tutorialIce = false;
   public static bool tutorialMiniPig = false;
   public static bool tutorialTouchPig = false;

   // -- конструктор -- 
   public LevelsData() {}

   /// <summary>
   /// Must run before any other member, since every table and counter is created here. Calling it
   /// again rebuilds the tables and reloads the save file.
   /// </summary>
   public static void init() {
      zonesCount = 6;
      levelsPerZone = 20;
      // Four levels per row give getLevelsPerHeight 20 / 4 = 5 rows.
      levelsPerWidth = 4;

      zoneData = new SZoneData[zonesCount];
      zoneData[0].unlockStarsCount = 0;  
      zoneData[0].name = "zone1 name";  
      zoneData[0].theme.wallsSpriteName = "@x/boards/boards.bin";
      zoneData[0].theme.wallsTextureName = "@x/boards/boards.png";
      zoneData[0].theme.backgrTextureName = "gui common @/backgrs/backgr.jpg -bilinear";
      zoneData[0].theme.musicName = "music/music_1.pm3";
      zoneData[0].theme.frontDecorSpriteName = "gui common @/front_decor/front_decor.bin";
      zoneData[0].theme.frontDecorImageName = "gui common @/front_decor/front_decor.png -bilinear";

      zoneData[1].unlockStarsCount = 30;
      zoneData[1].name = "zone2 name";  
      zoneData[1].theme.wallsSpriteName = "@x/boards/boards_2.bin";
      zoneData[1].theme.wallsTextureName = "@x/boards/boards_2.png";
      zoneData[1].theme.backgrTextureName = "gui common @/backgrs/backgr_2.jpg -bilinear";
      zoneData[1].theme.musicName = "music/music_1.pm3";
      zoneData[1].theme.frontDecorSpriteName = "gui common @/front_decor/front_decor_2.bin";
      zoneData[1].theme.frontDecorImageName = "gui common @/front_decor/front_decor_2.png -bilinear";

      zoneData[2].unlockStarsCount = 70;
      zoneData[2].name = "zone3 name";  
      zoneData[2].theme.wallsSpriteName = "@x/boards/boards_3.bin";
      zoneData[2].theme.wallsTextureName = "@x/boards/boards_3.png";
      zoneData[2].theme.backgrTextureName = "gui common @/backgrs/backgr_3.jpg -bilinear";
      zoneData[2].theme.musicName = "music/music_1.pm3";
      zoneData[2].theme.frontDecorSpriteName = "gui common @/front_decor/front_decor_3.bin";
      zoneData[2].theme.frontDecorImageName = "gui common @/front_decor/front_decor_3.png -bilinear";

      zoneData[3].unlockStarsCount = 120;  
      zoneData[3].name = "zone4 name";
      zoneData[3].theme.wallsSpriteName = "@x/boards/boards_4.bin";
      zoneData[3].theme.wallsTextureName = "@x/boards/boards_4.png";
      zoneData[3].theme.backgrTextureName = "gui common @/backgrs/backgr_4.jpg -bilinear";
      zoneData[3].theme.musicName = "music/music_1.pm3";
      zoneData[3].theme.frontDecorSpriteName = "gui common @/front_decor/front_decor_4.bin";
      zoneData[3].theme.frontDecorImageName = "gui common @/front_decor/front_decor_4.png -bilinear";

      zoneData[4].unlockStarsCount = 160;  
      zoneData[4].name = "zone5 name";  
      zoneData[4].theme.wallsSpriteName = "@x/boards/boards_5.bin";
      zoneData[4].theme.wallsTextureName = "@x/boards/boards_5.png";
      zoneData[4].theme.backgrTextureName = "gui common @/backgrs/backgr_5.jpg -bilinear";
      zoneData[4].theme.musicName = "music/music_1.pm3";
      zoneData[4].theme.frontDecorSpriteName = "gui common @/front_decor/front_decor_5.bin";
      zoneData[4].theme.frontDecorImageName = "gui common @/front_decor/front_decor_5.png -bilinear";

      zoneData[5].unlockStarsCount = 200;  
      zoneData[5].name = "zone6 name";  
      zoneData[5].theme.wallsSpriteName = "@x/boards/boards_6.bin";
      zoneData[5].theme.wallsTextureName = "@x/boards/boards_6.png";
      zoneData[5].theme.backgrTextureName = "gui common @/backgrs/backgr_6.jpg -bilinear";
      zoneData[5].theme.musicName = "music/music_1.pm3";
      zoneData[5].theme.frontDecorSpriteName = "gui common @/front_decor/front_decor_6.bin";
      zoneData[5].theme.frontDecorImageName = "gui common @/front_decor/front_decor_6.png -bilinear";

      // Jagged array indexed [zone][level]. Every lookup below expects both indices to be in
      // range.
      levelData = new SLevelData[zonesCount][];
      for (int i = 0; i < zonesCount; i++) {
         levelData[i] = new SLevelData[levelsPerZone];
         for (int j = 0; j < levelsPerZone; j++) {
            if (j == 0) {
               // первый уровень открыт без звёздочек
               levelData[i][j].starsCount = 0;
            } else if (PublicRelations.CHEATS) {
               // при включенных читах, все эпизоды открываются без звёзд
               levelData[i][j].starsCount = 0;
            } else {
               // все эпизоды, кроме первого, закрыты
               levelData[i][j].starsCount = -1;
            }
            // Overwritten for every level by the loops below.
            levelData[i][j].fileName = "???";
            levelData[i][j].tutorial = -1;
            levelData[i][j].tutorialDescr = string.Empty;
            // Setting time and touches to 9999 lets the first real result win in
            // setLastLevelScore, which keeps the smaller value.
            levelData[i][j].time = 9999;
            levelData[i][j].touchesCount = 9999;
            levelData[i][j].score = 0;
         }  
      }

      // File numbers are 1-based: index 0 gives "e1_1.lvs" and index 19 gives "e1_20.lvs".
      for (int i=0; i<levelsPerZone; i++) {
         levelData[0][i].fileName = "levels/ep1/e1_" + (i+1) + ".lvs"; 
      }

      for (int i=0; i<levelsPerZone; i++) {
         levelData[1][i].fileName = "levels/ep2/e2_" + (i+1) + ".lvs"; 
      }

      for (int i=0; i<levelsPerZone; i++) {
         levelData[2][i].fileName = "levels/ep3/e3_" + (i+1) + ".lvs"; 
      }

      for (int i=0; i<levelsPerZone; i++) {
         levelData[3][i].fileName = "levels/ep4/e4_" + (i+1) + ".lvs"; 
      }

      for (int i=0; i<levelsPerZone; i++) {
         levelData[4][i].fileName = "levels/ep5/e5_" + (i+1) + ".lvs"; 
      }

      for (int i=0; i<levelsPerZone; i++) {
         levelData[5][i].fileName = "levels/ep6/e6_" + (i+1) + ".lvs"; 
      }

      if (PublicRelations.CHEATS) {
         for (int i = 0; i < getZonesCount(); i++) {
            // Only zone indices 1 to 3 get three stars; zones 0, 4 and 5 keep the 0 set above.
            if (i < 4 && i > 0) {
               for (int j = 0; j < getLevelsPerZone(); j++) {
                  // уровни эпизодов со второго по четвёртый открываются с тремя звёздочками
                  levelData[i][j].starsCount = 3;
               }
            }
         }
      }

      // уровни с обучением
      levelData[0][0].tutorial = 0;
      // Tutorial numbers are not ordered by zone: the first level of zone index 3 gets 5, and the
      // first level of zone index 4 gets 4. Only level index 9 of zone 0 has footer text.
      levelData[0][2].tutorial = 1;
      levelData[0][9].tutorial = 8;
      levelData[0][9].tutorialDescr = "tutorial scroll";
      levelData[1][0].tutorial = 2;
      levelData[2][0].tutorial = 3;
      levelData[3][0].tutorial = 5;
      levelData[4][0].tutorial = 4;
      levelData[3][3].tutorial = 6;

      // The current position is reset before loading. saveZone and saveLevel at -1 keep
      // isSaveLevelExist false unless the file supplies a position.
      lastZone = 0;
      lastLevel = 0;
      canLoadLevel = false;
      // canSaveData stays false until loadData sets it, so any saveData before that point writes
      // nothing.
      canSaveData = false;
      saveZone = -1;
      saveLevel = -1;

      loadData();
   }

   // Возвращает кол-во эпизодов в игре
   public static int getZonesCount() {
      return zonesCount;
   }

   // Возвращает кол-во уровней в эпизоде
   public static int getLevelsPerZone() {
      return levelsPerZone;
   }

   // Возвращает кол-во уровней всего в игре
   public static int getLevelsCount() {
      return zonesCount * levelsPerZone;
   }

   // Возвращает кол-во выводимых на странице уровней по ширине
   public static int getLevelsPerWidth() {
      return levelsPerWidth;
   }

   // Возвращает кол-во выводимых на странице уровней по высоте
   public static int getLevelsPerHeight() {
      // Integer division: 20 / 4 gives 5. A zone size that is not a multiple of the width drops
      // the remainder.
      return levelsPerZone/levelsPerWidth;
   }

   // Возвращает свойства зоны по её номеру
   public static SZoneData getZoneData(int zoneIndex) {
      return zoneData[zoneIndex];   
   }

   // Возвращает кол-во пройденных уровней в зоне
   public static int getZoneFinishedLevelsCount(int zoneIndex) {
      int finished = 0;
      for (int i = 0; i < levelData[zoneIndex].Length; i++) {
         // A level counts as finished only with three or more stars; stars 3, 1, 0 and -1 give one
         // finished level.
         if (levelData[zoneIndex][i].starsCount >= 3) {
            finished ++;
         }
      }
      return finished;
   }

   // Возвращает общее кол-во пройденных звездочек в игре
   public static int getSumStarsCount() {
      int sum = 0;
      for (int zoneIndex = 0; zoneIndex < levelData.Length; zoneIndex++) {
         for (int levelIndex = 0; levelIndex < levelData[zoneIndex].Length; levelIndex++) {
            // Locked levels hold -1 and are skipped, so they do not subtract from the total: stars
            // 3, 2 and -1 sum to 5.
            if (levelData[zoneIndex][levelIndex].starsCount > 0) {
               sum += levelData[zoneIndex][levelIndex].starsCount;
            }
         }
      }
      return sum;
   }

   // Возвращает общее кол-во набранных очков в игре
   public static int getSumScores() {
      int sum = 0;
      for (int zoneIndex = 0; zoneIndex < levelData.Length; zoneIndex++) {
         for (int levelIndex = 0; levelIndex < levelData[zoneIndex].Length; levelIndex++) {
            if (levelData[zoneIndex][levelIndex].score > 0) {
               sum += levelData[zoneIndex][levelIndex].score;
            }
         }
      }
      return sum;
   }

   // Возвращает время, проведённое суммарно во всех уровнях
   public static float getSumTime() {
      float sum = 0;
      for (int zoneIndex = 0; zoneIndex < levelData.Length; zoneIndex++) {
         for (int levelIndex = 0; levelIndex < levelData[zoneIndex].Length; levelIndex++) {
            // Unlike the other sums, this adds every level, including untouched ones still at
            // 9999; a new game sums 120 × 9999 = 1,199,880.
            sum += levelData[zoneIndex][levelIndex].time;
         }
      }
      return sum;
   }

   // Возвращает общее кол-во пройденных звездочек в зоне
   public static int getSumStarsCount(int zoneIndex) {
      int sum = 0;
      for (int levelIndex = 0; levelIndex < levelData[zoneIndex].Length; levelIndex++) {
         if (levelData[zoneIndex][levelIndex].starsCount > 0) {
            sum += levelData[zoneIndex][levelIndex].starsCount;
         }
      }
      return sum;
   }

   // Возвращает общее кол-во набранных очков в зоне
   public static int getSumScores(int zoneIndex) {
      int sum = 0;
      for (int levelIndex = 0; levelIndex < levelData[zoneIndex].Length; levelIndex++) {
         if (levelData[zoneIndex][levelIndex].score > 0) {
            sum += levelData[zoneIndex][levelIndex].score;
         }
      }
      return sum;
   }

   // Вовращает свойства уровня
   public static SLevelData getLevelData(int zoneIndex, int levelIndex) {
      // SLevelData is a struct, so this returns a copy; changes must go through setLastLevelScore
      // or unlockLevel.
      return levelData[zoneIndex][levelIndex];
   }

   // Вовращает свойства последнего пройденного уровня
   public static SLevelData getLastLevelData() {
      // Indexes with the current lastZone and lastLevel, which must be in range.
      return levelData[lastZone][lastLevel];   
   }

   // Вовращает свойства последней посещённой зоны
   public static SZoneData getLastZoneData() {
      return zoneData[lastZone];   
   }

   // Вовращает номер последней посещённой зоны
   public static int getLastZone() {
      return lastZone;   
   }

   // Вовращает номер последнего пройденного уровня
   public static int getLastLevel() {
      return lastLevel;   
   }

   // Сохранение состояния
   public static void saveData() {
      // Does nothing until loadData has run and set canSaveData.
      if (canSaveData) {
         try {
            /* записываем в файл, состояние игры */
            using FileStream levelsStream = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_LEVELSDATA_FILENAME, FileMode.Create);
            BinaryWriter levelsWriter = new BinaryWriter(levelsStream);
            levelsWriter.Write(FORMAT_VERSION); /* пишем версию мета данных */
            /* пишем состояние уровней */
            levelsWriter.Write(lastZone); /* пишем номер обрабатываемой зоны */
            levelsWriter.Write(lastLevel); /* пишем номер обрабатываемого уровня */
            // The resume flag is refreshed from LevelMgr at every save, so it reflects whether the
            // current level can be saved at that moment.
            canLoadLevel = LevelMgr.isCanSave();
            levelsWriter.Write(canLoadLevel); /* записываем возможность возобновления игры */
            for (int i = 0; i < zonesCount; i++) {
               for (int j = 0; j < levelsPerZone; j++) {
                  levelsWriter.Write(levelData[i][j].starsCount);
                  levelsWriter.Write(levelData[i][j].score);
                  levelsWriter.Write((double)levelData[i][j].time);
                  // An out-of-range lastZone or lastLevel is reset to 0, so the saveZone and
                  // saveLevel recorded below, and later getters, use in-range indices.
                  if (lastZone >= zonesCount) {
                     lastZone = 0;
                  }
                  if (lastLevel >= levelsPerZone) {
                     lastLevel = 0;
                  }
                  levelsWriter.Write(levelData[i][j].touchesCount);
               } 
            }
            levelsWriter.Write(tutorialBoletus);
            levelsWriter.Write(tutorialJelly);
            levelsWriter.Write(tutorialIce);
            levelsWriter.Write(tutorialMiniPig);
            levelsWriter.Write(tutorialTouchPig);
            levelsStream.Dispose();
            levelsStream.Close();

            // Remembers which zone and level the saved level file belongs to; isSaveLevelExist
            // compares against this pair.
            saveZone = lastZone;
            saveLevel = lastLevel;

            // -- записываем уровень, если это возможно --
            if (LevelMgr.isCanSave()) {
               // The level snapshot goes to a separate file, and only when LevelMgr allows it,
               // which is the same condition stored as canLoadLevel.
               LevelMgr.saveToFile(Platform.getSavePath() + "/" + ResConfig.SAVE_LEVEL_FILENAME, false);
            }
         } catch {
            // Any failure is logged and swallowed, so callers are not told that the save failed.
            Debugger.addError("Error save levels data");
         }
      }
   }

   // Сброс состояния
   public static void resetData() {
      // Unlike init, this ignores PublicRelations.CHEATS: every level but the first of each zone
      // is locked again. File names and tutorial numbers are kept, and the cleared state is
      // written at once through saveData.
      tutorialBoletus = false;
      tutorialJelly = false;
      tutorialIce = false;
      tutorialMiniPig = false;
      tutorialTouchPig = false;
      setLast(0, 0);
      for (int i = 0; i < zonesCount; i++) {
         for (int j = 0; j < levelsPerZone; j++) {
            if (j == 0) {
               // первый уровень открыт без звёздочек
               levelData[i][j].starsCount = 0;
            } else {
               // все эпизоды, кроме первого, закрыты
               levelData[i][j].starsCount = -1;
            }
            levelData[i][j].time = 9999;
            levelData[i][j].touchesCount = 9999;
            levelData[i][j].score = 0;
         }
      }
      saveData();
   }

   // открыть уровень
   public static void unlockLevel(int zoneIndex, int levelIndex) {
      // Only raises a locked level (-1) to 0; stars already earned are kept.
      if (levelData[zoneIndex][levelIndex].starsCount < 0) {
         levelData[zoneIndex][levelIndex].starsCount = 0;
      }   
   }

   // пропуск уровня
   public static void setLastScoreAsSkip() {
      // For stored scores of 0 or more, this changes only a locked star count, from -1 to 0. Score
      // 0, time 9999 and touches 9999 never beat a stored record, so the call returns false.
      setLastLevelScore(0, 0, 9999, 9999);
   }

   // Запись данные в структуру с данными уровня
   public static bool setLastLevelScore(int score, int starsCount, float time, int touchesCount) {
      // Each field keeps its own best independently: higher score and stars, lower time and
      // touches. For example, with a stored score of 500 and time of 40, a run with 450 and 30
      // keeps 500, sets the time to 30 and returns false. Only a strictly higher score returns
      // true.
      bool recordItem = false;

      if (score > levelData[lastZone][lastLevel].score) {
         levelData[lastZone][lastLevel].score = score;
         recordItem = true;
      }
      if (starsCount > levelData[lastZone][lastLevel].starsCount) {
         levelData[lastZone][lastLevel].starsCount = starsCount;
      }
      if (time < levelData[lastZone][lastLevel].time) {
         levelData[lastZone][lastLevel].time = time;
      }
      if (touchesCount < levelData[lastZone][lastLevel].touchesCount) {
         levelData[lastZone][lastLevel].touchesCount = touchesCount;
      }

      return recordItem;
   }

   // Выбор последнего уровня
   public static void setLast(int _lastZone, int _lastLevel) {
      // No range check is done here; saveData resets out-of-range values to 0 the next time it
      // runs.
      lastZone = _lastZone;
      lastLevel = _lastLevel;
   }

   // Возвращает следующую зону
   public static int getNextZone() {
      // Together with getNextLevel, this walks the levels in order and wraps: (zone 2, level 19)
      // goes to (3, 0), and the last level of the last zone, (5, 19), goes to (0, 0).
      if (lastLevel == (levelsPerZone-1) && lastZone == (zonesCount-1)) {
         return 0;
      } else if (lastLevel < (levelsPerZone-1)) {
         return lastZone;
      } else {
         return lastZone + 1;
      }
   }

   // Возвращает следующий уровень
   public static int getNextLevel() {
      if (lastLevel < (levelsPerZone-1)) {
         return lastLevel + 1;
      } else {
         return 0;
      }
   }

   // Возвращает предыдущую зону
   public static int getPrevZone() {
      // The mirror of getNextZone, used with getPrevLevel: (3, 0) goes to (2, 19), and (0, 0)
      // wraps to (5, 19).
      if (lastLevel > 0) {
         return lastZone;
      } else if (lastZone > 0) {
         return lastZone - 1;
      } else {
         return (zonesCount - 1);
      }
   }

   // Возвращает предыдущий уровень
   public static int getPrevLevel() {
      if (lastLevel > 0) {
         return lastLevel - 1;
      } else {
         return (levelsPerZone - 1);
      }
   }

   // возвращает существует ли оставленный при остановки игры уровень
   public static bool isSaveLevelExist() {
      // True only when the resume flag is set and the player is still on the zone and level the
      // save belonged to; calling setLast with another level makes it false.
      return canLoadLevel && lastLevel == saveLevel && lastZone == saveZone;
   }

   // Возвращает имя лежаще го файла со значениями восстанавливаемого уровня
   public static string getSaveLevelFileName() {
      return Platform.getSavePath() + "/" + ResConfig.SAVE_LEVEL_FILENAME;
   }

   // Открытие данных лежащих в постоянной памяти
   static private void loadData() {
      // Saving is enabled before the try, so it is on even when no file exists or reading fails.
      canSaveData = true;
      try {
         // With no file, the defaults from init stay in place.
         if (File.Exists(Platform.getSavePath() + "/" + ResConfig.SAVE_LEVELSDATA_FILENAME)) {
            /* считываем в файла, состояние игры */
            using FileStream levelsStream = File.Open(Platform.getSavePath() + "/" + ResConfig.SAVE_LEVELSDATA_FILENAME, FileMode.Open, FileAccess.Read);
            BinaryReader levelsReader = new BinaryReader(levelsStream);
            int ver = levelsReader.ReadInt32();                        /* читаем версию */
            /* считываем состояние уровней */
            lastZone = levelsReader.ReadInt32();                       /* читаем номер обрабатываемой зоны */
            lastLevel = levelsReader.ReadInt32();                      /* читаем номер обрабатываемого уровня */
            canLoadLevel = levelsReader.ReadBoolean();                  /* читаем возможность возобновления игры */
            // The saved-level pair starts as the loaded position, so a resume flag read from the
            // file applies to that level.
            saveZone = lastZone;
            saveLevel = lastLevel;
            // Files older than version 6 hold five zones, so zone index 5 keeps its init defaults.
            // Below version 2, every time becomes 60; below version 3, every touch count becomes
            // 1000.
            if (ver < 6) {
               int i;
               for (i = 0; i < 5; i++) {
                  int j;
                  for (j = 0; j < levelsPerZone; j++) {
                     levelData[i][j].starsCount = levelsReader.ReadInt32();
                     levelData[i][j].score = levelsReader.ReadInt32();
                     if (ver >= 2) {
                        levelData[i][j].time = (float)levelsReader.ReadDouble();
                     } else {
                        levelData[i][j].time = 60*1;
                     }
                     if (ver >= 3) {
                        levelData[i][j].touchesCount = levelsReader.ReadInt32();
                     } else {
                        levelData[i][j].touchesCount = 1000;
                     }
                  }
               }
            } else {
               for (int i = 0; i < zonesCount; i++) {
                  for (int j = 0; j < levelsPerZone; j++) {
                     levelData[i][j].starsCount = levelsReader.ReadInt32();
                     levelData[i][j].score = levelsReader.ReadInt32();
                     levelData[i][j].time = (float)levelsReader.ReadDouble();
                     levelData[i][j].touchesCount = levelsReader.ReadInt32();
                  }
               }
            }
            // Files before version 4 lack the first four tutorial flags, and files before version
            // 5 lack the touch flag. Missing flags are set to true, so those tutorials count as
            // passed.
            if (ver >= 4) {
               tutorialBoletus = levelsReader.ReadBoolean();
               tutorialJelly = levelsReader.ReadBoolean();
               tutorialIce = levelsReader.ReadBoolean();
               tutorialMiniPig = levelsReader.ReadBoolean();
            } else {
               tutorialBoletus = true;
               tutorialJelly = true;
               tutorialIce = true;
               tutorialMiniPig = true;
            }
            if (ver >= 5) {
               tutorialTouchPig = levelsReader.ReadBoolean();
            } else {
               tutorialTouchPig = true;
            }
            levelsStream.Dispose();
            levelsStream.Close();
         }
      } catch {
         // Errors are only logged. Values read before the failure stay in place, and the rest keep
         // their init defaults.
         Debugger.addError("Error load levels data");
      }
   }

   // -- массив с данными о зонах -- 
   private static SZoneData[] zoneData;

   // -- массив с данными о уровнях -- 
   private static SLevelData[][] levelData;

   // -- кол-во зон -- 
   private static int zonesCount;

   // -- кол-во уровней в одной зоне -- 
   private static int levelsPerZone;

   // -- кол-во уровней объявленно по ширине --
   private static int levelsPerWidth;

   // -- последний посещённый эпизод --
   private static int lastZone;

   // -- последний пройденный уровень --
   private static int lastLevel;

   // -- существует ли сохранённый уровень --
   private static bool canLoadLevel = false;

   // -- можно сохранять данные --
   private static bool canSaveData = false;

   // -- номер эпизода, который нужно сохранить --
   private static int saveZone;

   // -- номер уровня, который нужно сохранить --
   private static int saveLevel;
}
