/* Собрание типов объектов на карте */
public class ObjectTypes {

   /* Тип объекта - он же номер слоя в редакторе */
   /// <summary>
   /// Values are editor layer numbers, so the order matters. Add new types only just before
   /// COUNT. TMP_PART is -1, outside the range. COUNT is 24, equal to the number of real types
   /// from PIG (0) to MINI_PIG (23).
   /// </summary>
   public enum E_OBJECT_TYPE {
      TMP_PART = -1,
      PIG,       /* -- стартовая позиция свина -- */
      WALL,      /* -- стена -- */
      SPRING,    /* -- растяжка -- */
      BUTTON,    /* -- кнопки -- */
      LIGHTING,  /* -- лазер -- */
      LEVER,     /* -- переключатели -- */
      DOOR,      /* -- дверь -- */
      ROTATER,   /* -- ротатор -- */
      VELCRO,    /* -- липучка -- */
      COBWEB,    /* -- паутина -- */
      FAN,       /* -- вентелятор -- */
      BRICK,     /* -- кирпич -- */
      SPLINTER,  /* -- осколок -- */
      HONEY,     /* -- мёд -- */
      HONEY_BEE, /* -- пчела -- */
      RAT,       /* -- крыса -- */
      TRAP,      /* -- капкан -- */
      FAN_DUST,  /* -- пыль от вентелятора -- */
      SUNLIGHT,  /* -- луч солнца -- */
      STAR,      /* -- звезда -- */
      EFFECT,    /* -- эффект -- */
      BONUS,     /* -- бонус -- */
      BONUS_EFFECT, /* -- эффект от бонуса -- */
      MINI_PIG, /* -- мини свин -- */
      COUNT
   };

   /* -- Тип трещины -- */
   /// <summary>
   /// Groups are spaced by hundreds: VERT_NUM1..VERT_NUM10 are 10..19, ICE is 100..116, TRAP is
   /// 200..216. A group can grow only while it stays below the next base.
   /// </summary>
   public enum E_SPLINTER_TYPE {
      NUM1 = 0,  /* -- обычные осколки -- */
      NUM2,
      NUM3,
      NUM4,
      NUM5,
      NUM6,
      NUM7,
      NUM8,
      NUM9,
      NUM10,
      /// <summary>
      /// VERT_NUM1 is implicitly 10, continuing from NUM10 at 9.
      /// </summary>
      VERT_NUM1,  /* -- обычные осколки, повёрнутые по вертикали -- */
      VERT_NUM2,
      VERT_NUM3,
      VERT_NUM4,
      VERT_NUM5,
      VERT_NUM6,
      VERT_NUM7,
      VERT_NUM8,
      VERT_NUM9,
      VERT_NUM10,
      ICE_NUM1 = 100, /* -- обычные осколки, для ледяного льда -- */
      ICE_NUM2,
      ICE_NUM3,
      ICE_NUM4,
      ICE_NUM5,
      ICE_NUM6,
      ICE_NUM7,
      ICE_NUM8,
      ICE_NUM9,
      ICE_NUM10,
      ICE_NUM11,
      ICE_NUM12,
      ICE_NUM13,
      ICE_NUM14,
      ICE_NUM15,
      ICE_NUM16,
      ICE_NUM17,
      TRAP_NUM1 = 200, /* -- осколки для металлических объектов -- */
      TRAP_NUM2,
      TRAP_NUM3,
      TRAP_NUM4,
      TRAP_NUM5,
      TRAP_NUM6,
      TRAP_NUM7,
      TRAP_NUM8,
      TRAP_NUM9,
      TRAP_NUM10,
      TRAP_NUM11,
      TRAP_NUM12,
      TRAP_NUM13,
      TRAP_NUM14,
      TRAP_NUM15,
      TRAP_NUM16,
      TRAP_NUM17
   };

   /* -- Тип кнопки -- */
   public enum E_BUTTON_TYPE {
       RED = 0,   /* -- красная кнопка -- */
       BLUE,      /* -- синяя кнопка -- */
       GREEN_LEFT,   /* -- зелёная кнопка для левого блока -- */
       GREEN_RIGHT,   /* -- зелёная кнопка для правого блока -- */
       BLUE_LEFT,   /* -- синяя кнопка для левого блока -- */
       BLUE_RIGHT,   /* -- синяя кнопка для правого блока -- */
       BLUE_UP,   /* -- синяя кнопка для верхнего блока -- */
       GREEN_UP   /* -- зелёная кнопка для верхнего блока -- */
   };

   /* Типы блоков для стен */
   /// <summary>
   /// Values are implicit: HORIZ2..HORIZ14 are 1..13, VERT2..VERT14 are 14..26, and ANGLE_UL is
   /// 27. Inserting an entry shifts every later value.
   /// </summary>
   public enum E_WALL_TYPE {
      SQUARE = 0,
      HORIZ2,
      HORIZ3,
      HORIZ4,
      HORIZ5,
      HORIZ6,
      HORIZ7,
      HORIZ8,
      HORIZ9,
      HORIZ10,
      HORIZ11,
      HORIZ12,
      HORIZ13,
      HORIZ14,
      VERT2,
      VERT3,
      VERT4,
      VERT5,
      VERT6,
      VERT7,
      VERT8,
      VERT9,
      VERT10,
      VERT11,
      VERT12,
      VERT13,
      VERT14,
      ANGLE_UL,
      ANGLE_UR,
      ANGLE_DL,
      ANGLE_DR,
      CROSS,
      BORD_HORIZ,
      BORD_VERT_L,
      BORD_VERT_R
   };

   /* Тип света для лазера */
   public enum E_LIGHTING_TYPE {
      HORIZONTAL = 0,
      VERTECAL
   };

   /* Тип стенки для переключателей */
   public enum E_SWITCH_TYPE {
      ONCE = 0,    /* -- одноразовый переключатель -- */
      SWITCH,      /* -- повторяющийся переключатель -- */
      ALL_ON       /* -- всеобщие переключения -- */
   };

   /* Тип двери (правосторонняя, левосторонняя) */
   public enum E_DOOR_TYPE {
      NORMAL = 0,
      MIRROR,
      VERTECAL_1,
      VERTECAL_2
   };

   /* Тип ротатора (горизонтальный/вертикальный) */
   public enum E_ROTATER_TYPE {
      HORIZONTAL = 0,
      VERTECAL
   };

   /* Тип липучки (вниз, вверх, влево, вправо) */
   public enum E_VELCRO_TYPE {
      /// <summary>
      /// DOWN is implicitly 0 here as well.
      /// </summary>
      DOWN,
      UP,
      LEFT,
      RIGHT
   };

   /* Тип растяжки (вверх/вниз) */
   public enum E_SPRING_TYPE {
      DOWN = 0,
      UP
   };

   /* Тип паутины (углы левых и правых вверху и внизу) */
   public enum E_COBWEB_TYPE {
      UP_LEFT = 0,
      UP_RIGHT,
      DOWN_LEFT,
      DOWN_RIGHT
   };

   /* Тип эффекта (столкновение справа, слева, вверху, внизу) */
   public enum E_EFFECT_TYPE {
      COLLIS_LEFT = 0,
      COLLIS_RIGHT,
      COLLIS_DOWN,
      COLLIS_UP,
      JELLY_LEFT,
      JELLY_RIGHT,
      JELLY_DOWN,
      JELLY_UP,
      PIG_EXPLODE,
      PUSH_EXPLODE
   };

   /* Тип вентилятора (влево/вправо) */
   public enum E_FAN_TYPE {
      LEFT = 0,
      RIGHT
   };

   /* Тип рычага (вверх/вниз/вправо/влево) */
   public enum E_LEVER_TYPE {
      DOWN = 0,
      LEFT,
      RIGHT,
      UP
   };

   /* Тип кирпича */
   public enum E_BRICK_TYPE {
      WHITE = 0,
      RED,
      RED2,
      VERT_WHITE,
      VERT_RED,
      VERT_RED2,
      STEEL      /* -- стальной (кнопка прижимает его к себе); уровни его не создают -- */
   }

   /* Тип крысы (грязной) */
   public enum E_RAT_TYPE {
      LEFT = 0,
      RIGHT
   }

   /* Тип бонуса */
   /// <summary>
   /// ICE, JELLY and BOLETUS use the same numbers as the matching entries in E_TUTORIAL_TYPE.
   /// </summary>
   public enum E_BONUS_TYPE {
      NONE = 0,
      ICE = 1,
      JELLY = 2,
      BOLETUS = 3,
      RESETOR = 4
   };

   /* -- Тип тутриала -- */
   /// <summary>
   /// Values 1 to 3 match E_BONUS_TYPE. MINI_PIG and TOUCH_PIG have no bonus with the same
   /// number.
   /// </summary>
   public enum E_TUTORIAL_TYPE {
      NONE = 0,
      ICE = 1,
      JELLY = 2,
      BOLETUS = 3,
      MINI_PIG = 4,
      TOUCH_PIG = 5
   };

   /* -- Номера кадров в атласе @x/filter_objects -- */
   public enum E_ATLAS_SPRITE {
      BRICK_WHITE = 4,
      BRICK_RED = 5,
      BRICK_RED_CRACK = 6,
      BONUS_BIG_ICE = 17,
      BONUS_SMALL_EAT = 18,
      BONUS_SMALL_JELLY = 19,
      BONUS_BIG_RESET = 24,
      EFFECT_LONG_RAY = 26,
      EFFECT_CENTER_GLOW = 28
   };
}
