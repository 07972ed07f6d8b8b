/*
 * Named integer constants map each player slot to its ID, with an attribute giving each one a
 * friendly name; as consts they are compiled into callers, so a changed value needs a rebuild of
 * every user.
 */
namespace RewiredConsts
{
   public static class Player
   {
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="System"  )]
      public const int System = 9999999;
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player0"  )]
      public const int Player0 = 0;
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player1"  )]
      public const int Player1 = 1;
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player2"  )]
      public const int Player2 = 2;
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player3"  )]
      public const int Player3 = 3;
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player4"  )]
      public const int Player4 = 4;
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player5"  )]
      public const int Player5 = 5;
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player6"  )]
      public const int Player6 = 6;
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player7"  )]
      public const int Player7 = 7;
      [Rewired.Dev.PlayerIdFieldInfo(friendlyName="Player8"  )]
      public const int Player8 = 8;
   }
}
