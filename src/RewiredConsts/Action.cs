/*
 * Named integer constants give each input action an ID, so code can refer to an action by name
 * rather than by a bare number. Every field carries an attribute that pairs its ID with a friendly
 * name and the "Default" category, and it is the ID value, not the declaration order, that
 * identifies an action. Being const, the values are copied into calling code at compile time, so
 * changing one needs a rebuild of every assembly that uses it.
 */
namespace RewiredConsts
{
   /// <summary>
   /// Static and made only of constants, so it holds no state and needs no setup before use.
   /// </summary>
   public static class Action
   {
      /// <summary>
      /// IDs don't follow declaration order: A is 1 while B, declared after it, is 0, and X and Y
      /// are likewise swapped at 3 and 2, so always refer to an action by its constant, never by
      /// its position here.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A0"  , categoryName="Default"  )]
      public const int A = 1;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A1"  , categoryName="Default"  )]
      public const int B = 0;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A2"  , categoryName="Default"  )]
      public const int X = 3;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A3"  , categoryName="Default"  )]
      public const int Y = 2;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0C1"  , categoryName="Default"  )]
      public const int LeftStickButton = 5;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0C2"  , categoryName="Default"  )]
      public const int RightStickButton = 4;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0C0"  , categoryName="Default"  )]
      public const int OnlyStickButton = 18;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0D3"  , categoryName="Default"  )]
      public const int DpadLeft = 7;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0D4"  , categoryName="Default"  )]
      public const int DpadRight = 8;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0D1"  , categoryName="Default"  )]
      public const int DpadUp = 6;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0D2"  , categoryName="Default"  )]
      public const int DpadDown = 9;
      /// <summary>
      /// The JoyconHorizontal and JoyconDual groups each get their own four IDs, 21 to 24 and 25 to
      /// 28, distinct from the A, B, X and Y IDs even where the direction names line up.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0AE"  , categoryName="Default"  )]
      public const int JoyconHorizontal_ButtonLeft = 22;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0AB"  , categoryName="Default"  )]
      public const int JoyconHorizontal_ButtonRight = 21;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0AD"  , categoryName="Default"  )]
      public const int JoyconHorizontal_ButtonUp = 23;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0AC"  , categoryName="Default"  )]
      public const int JoyconHorizontal_ButtonDown = 24;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0B1"  , categoryName="Default"  )]
      public const int JoyconDual_ButtonLeft = 25;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0B2"  , categoryName="Default"  )]
      public const int JoyconDual_ButtonRight = 26;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0AF"  , categoryName="Default"  )]
      public const int JoyconDual_ButtonUp = 27;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0B0"  , categoryName="Default"  )]
      public const int JoyconDual_ButtonDown = 28;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A4"  , categoryName="Default"  )]
      public const int L = 12;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A6"  , categoryName="Default"  )]
      public const int ZL = 13;
      /// <summary>
      /// Single_Joycon_SL and Left_Joycon_SL share one friendly name yet have separate IDs, 31 and
      /// 19, so the name alone does not pick out one of them; the SR pair below does the same with
      /// 32 and 20.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A8"  , categoryName="Default"  )]
      public const int Single_Joycon_SL = 31;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A8"  , categoryName="Default"  )]
      public const int Left_Joycon_SL = 19;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0E8"  , categoryName="Default"  )]
      public const int Right_Joycon_SL = 29;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A5"  , categoryName="Default"  )]
      public const int R = 10;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A7"  , categoryName="Default"  )]
      public const int ZR = 11;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A9"  , categoryName="Default"  )]
      public const int Single_Joycon_SR = 32;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0A9"  , categoryName="Default"  )]
      public const int Left_Joycon_SR = 20;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0E9"  , categoryName="Default"  )]
      public const int Right_Joycon_SR = 30;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0B6"  , categoryName="Default"  )]
      public const int Minus = 14;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="\uE0B5"  , categoryName="Default"  )]
      public const int Plus = 15;
      /// <summary>
      /// AxisX and AxisY are the only entries whose friendly names are readable words matching
      /// their field names; the desktop menu entries below use longer readable labels instead.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="AxisX"  , categoryName="Default"  )]
      public const int AxisX = 16;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="AxisY"  , categoryName="Default"  )]
      public const int AxisY = 17;
      /// <summary>
      /// The desktop menu actions take 34, 35 and 37, all above 32, the highest of the controller
      /// IDs in this class.
      /// </summary>
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="Desktop Menu Accept Button"  , categoryName="Default"  )]
      public const int Desktop_Menu_Accept = 34;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="Desktop Menu Back Button"  , categoryName="Default"  )]
      public const int Desktop_Menu_Back = 35;
      [Rewired.Dev.ActionIdFieldInfo(friendlyName="Desktop Menu Pause Button"  , categoryName="Default"  )]
      public const int Desktop_Menu_Pause = 37;
   }
}
