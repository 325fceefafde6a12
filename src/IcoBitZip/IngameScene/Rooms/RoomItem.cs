/*
 * Five room item kinds, numbered 0 to 4 in declared order.
 */
namespace Obbera.IcoBitZip.IngameScene.Rooms {
    public enum RoomItem {
        GroundTile,
        Wall,
        Door,
        Piece,
        SuperPiece
    }
}
