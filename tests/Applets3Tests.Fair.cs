using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Contents;
using Core.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Contents.AppletControllers.Fair;

// Fair F1: the shapes puzzle; a pack's grid is filled by dragging its pieces onto free cells.
public partial class Applets3Tests : IDisposable
{
    // An open fair session makes every later applet start on the fair's pack.
    public void Dispose() => Core.Game.Fair.FairSession.IsFairSessionActive = false;

    /// <summary>A piece of one cell, at a place of the board; fixed pieces are given with the puzzle.</summary>
    private static FairGeometryPiece Piece(Transform board, Vector3 place, bool fixedPiece)
    {
        var go = new GameObject("piece", typeof(RectTransform));
        go.SetActive(false);
        go.transform.SetParent(board, false);
        go.transform.localPosition = place;
        var cell = new GameObject("cell", typeof(RectTransform), typeof(Image));
        cell.transform.SetParent(go.transform, false);
        var piece = go.AddComponent<FairGeometryPiece>();
        Set(piece, "_draggable", go.GetComponent<Contents.Tools.ProDraggable>() ?? go.AddComponent<Contents.Tools.ProDraggable>());
        Set(piece, "_pieceTransform", go.transform);
        Set(piece, "_childPieces", new[] { cell.transform });
        Set(piece, "_childPiecesImages", new[] { cell.GetComponent<Image>() });
        Set(piece, "_staticPiece", fixedPiece);
        go.SetActive(true);
        return piece;
    }

    /// <summary>The player drags a piece to a place of the board and lets it go.</summary>
    private static void Drop(FairGeometryPiece piece, Vector3 place)
    {
        piece.OnPointerDown(null);
        piece.transform.localPosition = place;
        piece.OnPointerUp(null);
    }

    [Fact]
    public void FairShapesPuzzleIsSolvedOnlyWhenEveryCellIsFilled()
    {
        new GameObject("sound").AddComponent<SoundManager>();
        Core.Game.Fair.FairSession.UpdateFairSessionAttributes(1, new List<int> { 1 }, 'G');
        Core.Game.Fair.FairSession.IsFairSessionActive = true;
        // Pack 0: a row of three cells, the first covered by a fixed piece; two pieces to place.
        var go = new GameObject("F1", typeof(RectTransform));
        go.SetActive(false);
        var f1 = go.AddComponent<F1Controller>();
        Existing.Add(f1);
        var board = new GameObject("board", typeof(RectTransform));
        board.transform.SetParent(go.transform, false);
        var grid = Enumerable.Range(0, 3).Select(i =>
        {
            var cell = new GameObject("grid " + i, typeof(RectTransform)).transform;
            cell.SetParent(board.transform, false);
            cell.localPosition = new Vector3(i, 0, 0);
            return cell;
        }).ToArray();
        var pieces = new[] { Piece(board.transform, Vector3.zero, true), Piece(board.transform, new Vector3(0, -3, 0), false), Piece(board.transform, new Vector3(1, -3, 0), false) };
        var packType = typeof(F1Controller).GetNestedType("GeometryPack", BindingFlags.NonPublic);
        var pack = Activator.CreateInstance(packType);
        Set(pack, "panel", board);
        Set(pack, "grid", grid);
        Set(pack, "pieces", pieces);
        var packs = Array.CreateInstance(packType, 1);
        packs.SetValue(pack, 0);
        Set(f1, "_geometryPacks", packs);
        Set(f1, "_pieceColors", new[] { Color.red, Color.blue, Color.green });
        Set(f1, "_activityUI", Screen());
        Fill(f1, go.transform, 3);
        Scene(f1, 1, 1, (0, 0));
        go.SetActive(true);
        Runtime.RunFrames(2);

        // The statement: the pack's board shown, no moves of a par of two, the fixed piece grey.
        var movements = Get<TextMeshProUGUI>(f1, "_movementsText");
        Assert.True(board.activeSelf);
        Assert.Equal("0/2", movements.text);
        Assert.Equal(Color.grey, Get<Image[]>(pieces[0], "_childPiecesImages")[0].color);
        var effect = Get<GameObject>(f1, "_completionEffect");

        // Wrong: onto the fixed piece's cell; the piece goes home and no move counts.
        Drop(pieces[1], Vector3.zero);
        Assert.Equal(new Vector3(0, -3, 0), pieces[1].transform.localPosition);
        Assert.Equal("0/2", movements.text);

        // One piece placed: a cell still empty, not solved.
        Drop(pieces[1], new Vector3(1.1f, 0.1f, 0));
        Assert.Equal(new Vector3(1, 0, 0), pieces[1].transform.localPosition);
        Assert.Equal("1/2", movements.text);
        Assert.False(LastResult(f1));
        Assert.False(effect.activeSelf);

        // Right: the last cell filled in par.
        Drop(pieces[2], new Vector3(2, 0, 0));
        Assert.Equal("2/2", movements.text);
        Assert.True(LastResult(f1));
        Assert.True(effect.activeSelf);
    }
}
