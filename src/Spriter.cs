/*
 * Reads a version-4 binary sprite blob into a SpriteData and builds Unity meshes from its frames.
 * loadSprite resets shared static state (byte buffer, read cursor, result), loadSpriteV4 reads
 * big-endian values into temporary arrays whose widths come from header type codes, and
 * parseSprite turns those arrays into frames of source rectangles, offsets and transforms, plus
 * animation frame lists with intervals in seconds. clearTmpData then drops the temporary arrays.
 * Because all parse state is static, loads must not overlap. The mesh builders lay an n-by-n
 * vertex grid over each rectangle of a frame, and init decides whether texture coordinates are
 * inset at grid edges.
 */
using System;
using UnityEngine;

// SpriterLoader: Managing sprite files of format Spriter 4
public class Spriter {

  /* @abstract Init Spriter */
  public static void init() {
    // Cached once here and read for every texture-coordinate vertex; until init runs, winBuild
    // stays false and no edge inset is applied.
    winBuild = Platform.isWindows();
  }

  /* @abstract Load sprite from binary data */
  /* @param[in] _bytesData raw sprite file */
  /* @return loaded sprite or null on error */
  public static SpriteData loadSprite(byte[] _bytesData) {
    // The cursor and buffer are reset on every call because readByte, readShort and readInt work
    // only through these statics.
    bytesData = _bytesData;
    curPos = 0;
    sprite = new SpriteData();
    try {
      // The first byte is the format version; only 4 is parsed, and any other value logs an error
      // and yields null.
      byte version = readByte();
      if (version == 4) {
        loadSpriteV4();
        // parseSprite depends on every temporary array that loadSpriteV4 fills, so the two must
        // run in this order.
        parseSprite();
      } else {
        Debugger.addError("Load sprite: unsupported version - " + version);
        sprite = null;
      }
    } catch {
      Debugger.addError("Load sprite: exception");
      sprite = null;
    }
    // Runs on both success and failure, so the input buffer and temporary arrays are released
    // either way; the static sprite field keeps its reference until the next load.
    clearTmpData();
    return sprite;
  }

  /* @abstract Build sprite by single rectangle */
  /* @param[out] msh Cleared mesh */
  /* @param[in] rszTex resized texture */
  /* @param[in] frame sprite frame */
  /* @param[in] n vertex count of mesh (n * n) */
  /* @return void */
  public static void buildMeshNxN(ref Mesh msh, RszTexture rszTex, SSpriteFrame frame, int n) {
    // Uses each rectangle's own transform and non-Spriter mirroring rules.
    buildMeshNxN(ref msh, rszTex, frame, n, E_TRANSFORM.NONE, false);
  }

  /* @abstract Build single rectangle mesh */
  /* @param[out] msh Cleared mesh */
  /* @param[in] rszTex resized texture */
  /* @param[in] frame sprite frame */
  /* @param[in] n vertex count of mesh (n * n) */
  /* @param[in] globalTrans global transform of group! */
  /* @param[in] spriterFormat raw spriter sprite data transform flags */
  /* @return void */
  public static void buildMeshNxN(ref Mesh msh, RszTexture rszTex, SSpriteFrame frame, int n, E_TRANSFORM globalTrans, bool spriterFormat) {
    // The mesh is cleared before validation, so a frame with mismatched arrays leaves an empty
    // mesh rather than stale geometry.
    msh.Clear();
    // sources, posites and transes are parallel arrays indexed by rectangle, so all three must
    // have the same length.
    if (frame.sources.Length != frame.posites.Length || frame.sources.Length != frame.transes.Length) {
      Debugger.addError("Error sprite frame indexes");
    } else {
      // Each rectangle gets n*n vertices stored at i*n*n + j*n + k, with j stepping across the
      // width and k up the height. For example, n = 3 with 2 rectangles gives 18 vertices. n must
      // be at least 2, because positions divide by n - 1.
      Vector3[] vertices = new Vector3[n * n * frame.sources.Length];
      for (int i = 0; i < frame.sources.Length; i++) {
        for (int j = 0; j < n; j++) {
          for (int k = 0; k < n; k++) {
            // With no global transform each rectangle uses its own transform; otherwise
            // globalTrans replaces every per-rectangle transform for positions.
            if (globalTrans == E_TRANSFORM.NONE)
              setBuildMeshNxNVertex(ref vertices, ref frame.sources, ref frame.centerPosite, ref frame.posites, n, i, j, k, frame.transes[i], spriterFormat);
            else
              setBuildMeshNxNVertex(ref vertices, ref frame.sources, ref frame.centerPosite, ref frame.posites, n, i, j, k, globalTrans, spriterFormat);
          }
        }
      }
      msh.vertices = vertices;
      vertices = null;
      Vector2[] uvs = new Vector2[n * n * frame.sources.Length];
      for (int i = 0; i < frame.sources.Length; i++) {
        for (int j = 0; j < n; j++) {
          for (int k = 0; k < n; k++) {
            // Texture coordinates combine the global transform with the rectangle's own transform.
            // With no global transform the rectangle's transform is used as is; the branches below
            // handle only NONE and MIRROR rectangles.
            if (globalTrans == E_TRANSFORM.NONE)
              setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, frame.transes[i]);
            else if (globalTrans == E_TRANSFORM.ROT90) {
              // Under global ROT90, a mirrored rectangle samples as ROT270.
              if (frame.transes[i] == E_TRANSFORM.NONE)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.ROT90);
              else if (frame.transes[i] == E_TRANSFORM.MIRROR)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.ROT270);
            } else if (globalTrans == E_TRANSFORM.ROT270) {
              // Under global ROT270 only untransformed rectangles are given coordinates.
              if (frame.transes[i] == E_TRANSFORM.NONE)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.ROT270);
            } else if (globalTrans == E_TRANSFORM.ROT180) {
              // Under global ROT180, a mirrored rectangle samples as MIRROR_ROT180.
              if (frame.transes[i] == E_TRANSFORM.NONE)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.ROT180);
              else if (frame.transes[i] == E_TRANSFORM.MIRROR)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.MIRROR_ROT180);
            } else if (globalTrans == E_TRANSFORM.MIRROR) {
              // Two mirrors cancel: a mirrored rectangle under a global MIRROR samples as NONE.
              if (frame.transes[i] == E_TRANSFORM.NONE)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.MIRROR);
              else if (frame.transes[i] == E_TRANSFORM.MIRROR)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.NONE);
            } else if (globalTrans == E_TRANSFORM.MIRROR_ROT90) {
              // Under global MIRROR_ROT90, a mirrored rectangle's mirror cancels and it samples as
              // plain ROT90.
              if (frame.transes[i] == E_TRANSFORM.NONE)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.MIRROR_ROT90);
              else if (frame.transes[i] == E_TRANSFORM.MIRROR)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.ROT90);
            } else if (globalTrans == E_TRANSFORM.MIRROR_ROT180) {
              // Under global MIRROR_ROT180, a mirrored rectangle samples as plain ROT180.
              if (frame.transes[i] == E_TRANSFORM.NONE)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.MIRROR_ROT180);
              else if (frame.transes[i] == E_TRANSFORM.MIRROR)
                setBuildMeshNxNTexCoords(ref uvs, ref frame.sources, ref rszTex, n, i, j, k, E_TRANSFORM.ROT180);
            }
          }
        }
      }
      msh.uv = uvs;
      uvs = null;
      // Each of the (n - 1)^2 grid cells per rectangle is split into two triangles of three
      // indices each. For n = 2 and one rectangle, the single cell yields triangles (0,1,2) and
      // (1,3,2).
      int[] triangles = new int[(n - 1) * (n - 1) * 2 * 3 * frame.sources.Length];
      for (int i = 0; i < frame.sources.Length; i++) {
        for (int j = 0; j < n - 1; j++) {
          for (int k = 0; k < n - 1; k++) {
            // The write position is the rectangle's block (i*(n-1)^2*6) plus six slots per cell;
            // the vertex values add the rectangle's base i*n*n to the cell's corner j*n + k.
            triangles[i * (n - 1) * (n - 1) * 6 + (j * (n - 1) + k) * 6] = i * n * n + j * n + k;
            triangles[i * (n - 1) * (n - 1) * 6 + (j * (n - 1) + k) * 6 + 1] = i * n * n + j * n + k + 1;
            // Adding n moves to the next j column of the grid, and adding 1 moves to the next k
            // row.
            triangles[i * (n - 1) * (n - 1) * 6 + (j * (n - 1) + k) * 6 + 2] = i * n * n + j * n + k + n;
            triangles[i * (n - 1) * (n - 1) * 6 + (j * (n - 1) + k) * 6 + 3] = i * n * n + j * n + k + 1;
            triangles[i * (n - 1) * (n - 1) * 6 + (j * (n - 1) + k) * 6 + 4] = i * n * n + j * n + k + 1 + n;
            triangles[i * (n - 1) * (n - 1) * 6 + (j * (n - 1) + k) * 6 + 5] = i * n * n + j * n + k + n;
          }
        }
      }
      msh.triangles = triangles;
      triangles = null;
    }
    // Normals and bounds are recalculated even on the error path, so an empty mesh ends with empty
    // bounds.
    msh.RecalculateNormals();
    msh.RecalculateBounds();
  }

  /// <summary>
  /// Places vertex (j, k) of rectangle i relative to the frame's centerPosite, which becomes the
  /// mesh origin. Example for NONE: center (10, -20), posite (4, -30), width 8, n = 3, j = 2 gives
  /// x = -10 + 4 + 8 = 2. Rotated cases swap the roles of width and height and reflect the offset
  /// around the center.
  /// </summary>
  private static void setBuildMeshNxNVertex(ref Vector3[] vrts, ref Rect[] sources, ref Vector2 centerPosite, ref Vector2[] posites, int n, int i, int j, int k, E_TRANSFORM trans, bool spriterFormat) {
    if (trans == E_TRANSFORM.NONE) {
      vrts[i * n * n + j * n + k].x = -centerPosite.x + posites[i].x + sources[i].width * j / (n - 1);
      vrts[i * n * n + j * n + k].y = -centerPosite.y + posites[i].y + sources[i].height * k / (n - 1);
      vrts[i * n * n + j * n + k].z = 0;
    } else if (trans == E_TRANSFORM.ROT90) {
      // For ROT90, x spans the source height and y spans the width. y starts at -width + center.x
      // - posite.x, so the rectangle's horizontal offset becomes a vertical one.
      vrts[i * n * n + j * n + k].x = -centerPosite.y + posites[i].y + sources[i].height * j / (n - 1);
      vrts[i * n * n + j * n + k].y = -sources[i].width + centerPosite.x - posites[i].x + sources[i].width * k / (n - 1);
      vrts[i * n * n + j * n + k].z = 0;
    } else if (trans == E_TRANSFORM.MIRROR_ROT90) {
      vrts[i * n * n + j * n + k].x = -sources[i].height + centerPosite.y - posites[i].y + sources[i].height * j / (n - 1);
      vrts[i * n * n + j * n + k].y = -sources[i].width + centerPosite.x - posites[i].x + sources[i].width * k / (n - 1);
      vrts[i * n * n + j * n + k].z = 0;
    } else if (trans == E_TRANSFORM.ROT270) {
      // For ROT270, x is reflected around the center using the y offset and height, while y takes
      // the unreflected x offset.
      vrts[i * n * n + j * n + k].x = -sources[i].height + centerPosite.y - posites[i].y + sources[i].height * j / (n - 1);
      vrts[i * n * n + j * n + k].y = -centerPosite.x + posites[i].x + sources[i].width * k / (n - 1);
      vrts[i * n * n + j * n + k].z = 0;
    } else if (trans == E_TRANSFORM.ROT180) {
      // For ROT180, both axes are reflected: each starts at center minus offset minus extent.
      vrts[i * n * n + j * n + k].x = -sources[i].width + centerPosite.x - posites[i].x + sources[i].width * j / (n - 1);
      vrts[i * n * n + j * n + k].y = -sources[i].height + centerPosite.y - posites[i].y + sources[i].height * k / (n - 1);
      vrts[i * n * n + j * n + k].z = 0;
    } else if (trans == E_TRANSFORM.MIRROR) {
      // With spriterFormat, a mirrored rectangle keeps its unmirrored placement. Otherwise x is
      // reflected around the center: width 8, center.x 10, posite.x 4 gives a start of -8 + 10 - 4
      // = -2 instead of -6.
      if (spriterFormat) vrts[i * n * n + j * n + k].x = -centerPosite.x + posites[i].x + sources[i].width * j / (n - 1);
      else vrts[i * n * n + j * n + k].x = -sources[i].width + centerPosite.x - posites[i].x + sources[i].width * j / (n - 1);
      vrts[i * n * n + j * n + k].y = -centerPosite.y + posites[i].y + sources[i].height * k / (n - 1);
      vrts[i * n * n + j * n + k].z = 0;
    } else if (trans == E_TRANSFORM.MIRROR_ROT180) {
      vrts[i * n * n + j * n + k].x = -centerPosite.x + posites[i].x + sources[i].width * j / (n - 1);
      // As with MIRROR, spriterFormat keeps the unreflected y placement; otherwise y is reflected
      // around the center.
      if (spriterFormat) vrts[i * n * n + j * n + k].y = -centerPosite.y + posites[i].y + sources[i].height * k / (n - 1);
      else vrts[i * n * n + j * n + k].y = -sources[i].height + centerPosite.y - posites[i].y + sources[i].height * k / (n - 1);
      vrts[i * n * n + j * n + k].z = 0;
    }
  }

  /// <summary>
  /// Converts source-rectangle pixels to UVs by dividing by the original texture's size; y is
  /// measured down from rszTex.orignHeight. Example for NONE, without the inset: source (16, 0, 32,
  /// 32), texture 128x128, orignHeight 128, n = 2, j = 1, k = 1 gives u = 48/128 = 0.375 and v =
  /// 128/128 = 1.
  /// </summary>
  private static void setBuildMeshNxNTexCoords(ref Vector2[] texCrds, ref Rect[] sources, ref RszTexture rszTex, int n, int i, int j, int k, E_TRANSFORM trans) {
    float damageFix = 0;
    float heightDamageFix = 0;
    // When winBuild is set, the first column and row move one pixel inward (+1) and the last move
    // back (-1); interior vertices get 0. Branches that sample a reversed axis subtract the fix
    // instead, so the inset always points into the rectangle.
    if (winBuild) {
      if (j == 0) damageFix = 1f; else if (j == n - 1) damageFix = -1f;
      if (k == 0) heightDamageFix = 1f; else if (k == n - 1) heightDamageFix = -1f;
    }
    if (trans == E_TRANSFORM.NONE) {
      texCrds[i * n * n + j * n + k].x = (sources[i].x + damageFix + sources[i].width * j / (n - 1)) / rszTex.orignTex.width;
      texCrds[i * n * n + j * n + k].y = (rszTex.orignHeight + heightDamageFix - sources[i].y - sources[i].height * (n - 1 - k) / (n - 1)) / rszTex.orignTex.height;
    } else if (trans == E_TRANSFORM.ROT90) {
      // Rotated cases store at k*n + j instead of j*n + k. This transposes the texture grid
      // against the vertex grid, and together with the vertex layout it turns the image by a
      // quarter.
      texCrds[i * n * n + k * n + j].x = (sources[i].x - damageFix + sources[i].width * (n - 1 - j) / (n - 1)) / rszTex.orignTex.width;
      texCrds[i * n * n + k * n + j].y = (rszTex.orignHeight + heightDamageFix - sources[i].y - sources[i].height * (n - 1 - k) / (n - 1)) / rszTex.orignTex.height;
    } else if (trans == E_TRANSFORM.MIRROR_ROT90) {
      texCrds[i * n * n + k * n + j].x = (sources[i].x - damageFix + sources[i].width * (n - 1 - j) / (n - 1)) / rszTex.orignTex.width;
      texCrds[i * n * n + k * n + j].y = (rszTex.orignHeight - heightDamageFix - sources[i].y - sources[i].height * k / (n - 1)) / rszTex.orignTex.height;
    } else if (trans == E_TRANSFORM.ROT270) {
      texCrds[i * n * n + k * n + j].x = (sources[i].x + damageFix + sources[i].width * j / (n - 1)) / rszTex.orignTex.width;
      texCrds[i * n * n + k * n + j].y = (rszTex.orignHeight - heightDamageFix - sources[i].y - sources[i].height * k / (n - 1)) / rszTex.orignTex.height;
    } else if (trans == E_TRANSFORM.ROT180) {
      texCrds[i * n * n + j * n + k].x = (sources[i].x - damageFix + sources[i].width * (n - 1 - j) / (n - 1)) / rszTex.orignTex.width;
      texCrds[i * n * n + j * n + k].y = (rszTex.orignHeight - heightDamageFix - sources[i].y - sources[i].height * k / (n - 1)) / rszTex.orignTex.height;
    } else if (trans == E_TRANSFORM.MIRROR) {
      // MIRROR samples x from the right edge (n - 1 - j) while keeping the normal vertical order.
      texCrds[i * n * n + j * n + k].x = (sources[i].x - damageFix + sources[i].width * (n - 1 - j) / (n - 1)) / rszTex.orignTex.width;
      texCrds[i * n * n + j * n + k].y = (rszTex.orignHeight - sources[i].y + heightDamageFix - sources[i].height * (n - 1 - k) / (n - 1)) / rszTex.orignTex.height;
    } else if (trans == E_TRANSFORM.MIRROR_ROT180) {
      texCrds[i * n * n + j * n + k].x = (sources[i].x + damageFix + sources[i].width * j / (n - 1)) / rszTex.orignTex.width;
      texCrds[i * n * n + j * n + k].y = (rszTex.orignHeight - heightDamageFix - sources[i].y - sources[i].height * k / (n - 1)) / rszTex.orignTex.height;
    }
  }

  /* @abstract Build frame mesh. Equals triangles in all rectangles for better UI fit. */
  /* @param[out] msh Cleared mesh */
  /* @param[in] rszTex resized texture */
  /* @param[in] frame sprite frame */
  /* @param[in] n vertex count of mesh (n * n) */
  /* @return void */
  public static void buildEqualedMeshNxN(ref Mesh msh, RszTexture rszTex, SSpriteFrame frame, int n) {
    // Like buildMeshNxN, but each grid cell gets an extra center vertex and is split into four
    // triangles meeting there, so all triangles in a cell are the same shape. Only untransformed
    // rectangles get grid coordinates.
    msh.Clear();
    if (frame.sources.Length != frame.posites.Length || frame.sources.Length != frame.transes.Length) {
      Debugger.addError("Error sprite frame indexes");
    } else {
      // The n*n corner vertices come first in each rectangle's block, then one center per cell: n
      // = 3 gives 9 + 4 = 13 vertices per rectangle.
      int vrtPerRect = n * n + (n - 1) * (n - 1);
      Vector3[] vertices = new Vector3[vrtPerRect * frame.sources.Length];
      for (int i = 0; i < frame.sources.Length; i++) {
        for (int j = 0; j < n; j++) {
          for (int k = 0; k < n; k++) {
            vertices[i * vrtPerRect + j * n + k].x = -frame.centerPosite.x + frame.posites[i].x + frame.sources[i].width * j / (n - 1);
            vertices[i * vrtPerRect + j * n + k].y = -frame.centerPosite.y + frame.posites[i].y + frame.sources[i].height * k / (n - 1);
            vertices[i * vrtPerRect + j * n + k].z = 0;
          }
        }
        for (int j = 0; j < n - 1; j++) {
          for (int k = 0; k < n - 1; k++) {
            // Each center lies half a cell in from its corner, at (j + 0.5)/(n - 1) of the width;
            // the float literal keeps the division out of integer arithmetic.
            vertices[i * vrtPerRect + n * n + j * (n - 1) + k].x = -frame.centerPosite.x + frame.posites[i].x + frame.sources[i].width * ((j + 0.5f) / (n - 1));
            vertices[i * vrtPerRect + n * n + j * (n - 1) + k].y = -frame.centerPosite.y + frame.posites[i].y + frame.sources[i].height * ((k + 0.5f) / (n - 1));
            vertices[i * vrtPerRect + n * n + j * (n - 1) + k].z = 0;
          }
        }
      }
      msh.vertices = vertices;
      vertices = null;
      Vector2[] uvs = new Vector2[vrtPerRect * frame.sources.Length];
      for (int i = 0; i < frame.sources.Length; i++) {
        // A transformed rectangle logs an error and its corner UVs are not written, though the
        // cell-center UVs below are still computed.
        if (frame.transes[i] != E_TRANSFORM.NONE)
          Debugger.addError("Spriter support only E_TRANSFORM.NONE for equaledMeshes");
        else {
          for (int j = 0; j < n; j++) {
            for (int k = 0; k < n; k++) {
              uvs[i * vrtPerRect + j * n + k].x = (frame.sources[i].x + frame.sources[i].width * j / (n - 1)) / rszTex.orignTex.width;
              // Same vertical flip as setBuildMeshNxNTexCoords, with no winBuild inset.
              uvs[i * vrtPerRect + j * n + k].y = (rszTex.orignHeight - frame.sources[i].y - frame.sources[i].height * (n - 1 - k) / (n - 1)) / rszTex.orignTex.height;
            }
          }
        }
        for (int j = 0; j < n - 1; j++) {
          for (int k = 0; k < n - 1; k++) {
            // Center UVs use the same half-cell offsets as the center positions, so each center
            // samples the middle of its cell.
            uvs[i * vrtPerRect + n * n + j * (n - 1) + k].x = (frame.sources[i].x + frame.sources[i].width * (j + 0.5f) / (n - 1)) / rszTex.orignTex.width;
            uvs[i * vrtPerRect + n * n + j * (n - 1) + k].y = (rszTex.orignHeight - frame.sources[i].y - frame.sources[i].height * (n - 1 - k - 0.5f) / (n - 1)) / rszTex.orignTex.height;
          }
        }
      }
      msh.uv = uvs;
      uvs = null;
      // Four triangles of three indices per cell. For n = 2, vrtPerRect is 5 with corners 0 to 3
      // and center 4, and the cell yields (0,1,4), (0,4,2), (4,3,2) and (1,3,4).
      int[] triangles = new int[(n - 1) * (n - 1) * 4 * 3 * frame.sources.Length];
      for (int i = 0; i < frame.sources.Length; i++) {
        for (int j = 0; j < n - 1; j++) {
          for (int k = 0; k < n - 1; k++) {
            // The write position is the rectangle's block of (n-1)^2*12 slots plus twelve per
            // cell; the vertex values add the rectangle base i*vrtPerRect.
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 0] = i * vrtPerRect + (j * n + k);
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 1] = i * vrtPerRect + (j * n + k) + 1;
            // n*n skips past the corner vertices to the cell-center vertices.
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 2] = i * vrtPerRect + n * n + j * (n - 1) + k;
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 3] = i * vrtPerRect + (j * n + k);
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 4] = i * vrtPerRect + n * n + j * (n - 1) + k;
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 5] = i * vrtPerRect + (j * n + k) + n;
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 6] = i * vrtPerRect + n * n + j * (n - 1) + k;
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 7] = i * vrtPerRect + (j * n + k) + n + 1;
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 8] = i * vrtPerRect + (j * n + k) + n;
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 9] = i * vrtPerRect + (j * n + k) + 1;
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 10] = i * vrtPerRect + (j * n + k) + 1 + n;
            triangles[i * (n - 1) * (n - 1) * 12 + (j * (n - 1) + k) * 12 + 11] = i * vrtPerRect + n * n + j * (n - 1) + k;
          }
        }
      }
      msh.triangles = triangles;
      triangles = null;
    }
    // Runs on the error path too, as in buildMeshNxN.
    msh.RecalculateNormals();
    msh.RecalculateBounds();
  }

  // Local Statics ^_^
  private static byte[] bytesData;
  /// <summary>
  /// Read position into bytesData, advanced by each read helper.
  /// </summary>
  private static int curPos;
  private static bool winBuild;
  /// <summary>
  /// Result under construction; loadSprite sets it to null on failure.
  /// </summary>
  private static SpriteData sprite;
  /// <summary>
  /// Field width codes from the header: 1 byte, 2 signed short, 3 signed int, 4 packed int
  /// (accepted only for frame info).
  /// </summary>
  private static byte TYPE_BYTE = 1;
  private static byte TYPE_SHORT = 2;
  private static byte TYPE_INT = 3;
  private static byte TYPE_INT_PACKED_ITXY = 4;

  /// <summary>
  /// Transform codes as stored in the file; their numbers equal the matching E_TRANSFORM values.
  /// </summary>
  private static byte TRANS_NONE = 0;
  private static byte TRANS_MIRROR_ROT180 = 1;
  private static byte TRANS_MIRROR = 2;
  private static byte TRANS_ROT180 = 3;
  private static byte TRANS_MIRROR_ROT270 = 4;
  private static byte TRANS_ROT90 = 5;
  private static byte TRANS_ROT270 = 6;
  private static byte TRANS_MIRROR_ROT90 = 7;

  /// <summary>
  /// Header type codes, read once per load and used to choose the read helper for each array.
  /// </summary>
  private static byte partsXType;
  private static byte partsYType;
  private static byte partsWType;
  private static byte partsHType;
  private static byte framesInfoType;
  private static byte framesPointBaseXType;
  private static byte framesPointBaseYType;
  private static byte animationsInfoType;
  private static byte animationsTimeFrameIntervalType;
  /// <summary>
  /// Part rectangles in texture pixels, indexed by part index.
  /// </summary>
  private static float[] partsX;
  private static float[] partsY;
  private static float[] partsW;
  private static float[] partsH;
  /// <summary>
  /// Per frame: either four ints per rectangle (part index, transform, x, y) or one packed int per
  /// rectangle.
  /// </summary>
  private static int[][] framesInfo;
  /// <summary>
  /// Frame base point per frame; parseSprite stores it with y negated as centerPosite.
  /// </summary>
  private static float[] framesPointBaseX;
  private static float[] framesPointBaseY;
  /// <summary>
  /// Per animation set, the list of frame indices; parseSprite hands this array to the sprite
  /// unchanged.
  /// </summary>
  private static int[][] animationsInfo;
  /// <summary>
  /// Per animation set, the frame interval in milliseconds.
  /// </summary>
  private static int[] animationsTimeFrameInterval;

  // Sprite Part 4 (Load)
  // Format Sprite Version 4

  /* /Binary file structure
     BYTE version                       /Binary file version
     
     BYTE partsXType                    /Data type
     BYTE partsYType                    /Data type
     BYTE partsWType                    /Data type
     BYTE partsHType                    /Data type
     
     BYTE framesInfoType                /Data type
     
     BYTE framesPointBaseXType          /Data type
     BYTE framesPointBaseYType          /Data type
     
     BYTE animationsInfoType            /Data type
     BYTE animationsTimeFrameIntervalType /Data type
     
     SHORT partsCount                   /Parts count
     for each part
       partsXType x                     /x-pos in image
       partsYType y                     /y-pos in image
       partsWType w                     /part width
       partsHType h                     /part height              
     
     SHORT framesCount                  /Frames count
     for each frame
       framesPointBaseXType pointBaseX  /frame point base x-pos
       framesPointBaseYType pointBaseY  /frame point base y-pos
       SHORT splitCount                 /Frame split count
       for each rectangle
         framesInfoType splitPartIndex  /part index (read above)
         framesInfoType splitTransType  /finite set transformation type
         framesInfoType splitPosX       /x-position from center (without trans)
         framesInfoType splitPosY       /y-position from center (without trans) 
       (packed int type: one INT per rectangle, bits 22-31 part index, 18-21 trans, 9-17 x, 0-8 y)
     
     SHORT animationSetsCount           /Animaion sets count
     for each animationSet
       SHORT animationsCount            /Animation in animation set count
       for each animation
         animationsInfoType frameIndex            
     
     for each animationSet              /Animaion sets animation Time Inteval (EaseTime)
       animationsTimeFrameIntervalType timeInMs /Time increase count
     
     */

  private static void clearTmpData() {
    // The type codes and curPos are not reset here; the next load overwrites them before use.
    partsX = null;
    partsY = null;
    partsW = null;
    partsH = null;
    framesInfo = null;
    framesPointBaseX = null;
    framesPointBaseY = null;
    animationsInfo = null;
    animationsTimeFrameInterval = null;
    bytesData = null;
  }

  /// <summary>
  /// Converts the temporary arrays into sprite.frames, sprite.animates and sprite.animatesTime; it
  /// assumes loadSpriteV4 has filled every array.
  /// </summary>
  private static void parseSprite() {
    sprite.frames = new SSpriteFrame[framesInfo.Length];
    for (int i = 0; i < framesInfo.Length; i++) {
      if (framesInfoType == TYPE_INT_PACKED_ITXY) {
        // Packed format: one int per rectangle.
        int cnt = framesInfo[i].Length;
        sprite.frames[i].sources = new Rect[cnt];
        sprite.frames[i].posites = new Vector2[cnt];
        for (int j = 0; j < cnt; j++) {
          // Bits 22 to 31 hold the part index. With the top bit set the shift yields a negative
          // index, which throws on the array access.
          int indexPart = framesInfo[i][j] >> 22;
          sprite.frames[i].sources[j] = new Rect(partsX[indexPart], partsY[indexPart], partsW[indexPart], partsH[indexPart]);
          // Bits 9 to 17 give x and bits 0 to 8 give y. y is stored as -(partHeight + y): a part
          // at y = 20 with height 16 gets posite.y = -36, and the mesh grid rises from there to
          // -20 at its top row.
          sprite.frames[i].posites[j] = new Vector2((float)((framesInfo[i][j] & 261632) >> 9), -partsH[indexPart] - (framesInfo[i][j] & 511));
        }
        sprite.frames[i].transes = new E_TRANSFORM[cnt];
        for (int j = 0; j < cnt; j++) {
          // Bits 18 to 21 hold the transform code. Codes 8 to 15 match no branch and keep the
          // array default, NONE. Example: transform 5 with x 10 and y 20 decodes to ROT90 at (10,
          // -partHeight - 20).
          int trs = (framesInfo[i][j] & 3932160) >> 18;
          if (trs == TRANS_NONE) sprite.frames[i].transes[j] = E_TRANSFORM.NONE;
          else if (trs == TRANS_MIRROR_ROT180) sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT180;
          else if (trs == TRANS_MIRROR) sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR;
          else if (trs == TRANS_ROT180) sprite.frames[i].transes[j] = E_TRANSFORM.ROT180;
          else if (trs == TRANS_MIRROR_ROT270) sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT270;
          else if (trs == TRANS_ROT90) sprite.frames[i].transes[j] = E_TRANSFORM.ROT90;
          else if (trs == TRANS_ROT270) sprite.frames[i].transes[j] = E_TRANSFORM.ROT270;
          else if (trs == TRANS_MIRROR_ROT90) sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT90;
        }
        // The base point's y is negated to match the negated rectangle offsets.
        sprite.frames[i].centerPosite = new Vector2(framesPointBaseX[i], -framesPointBaseY[i]);
      } else {
        // Unpacked formats store four values per rectangle, so the count is the length divided by
        // 4.
        int cnt = framesInfo[i].Length >> 2;
        sprite.frames[i].sources = new Rect[cnt];
        for (int j = 0; j < cnt; j++) {
          sprite.frames[i].sources[j] = new Rect(partsX[framesInfo[i][j * 4]], partsY[framesInfo[i][j * 4]], partsW[framesInfo[i][j * 4]], partsH[framesInfo[i][j * 4]]);
        }
        sprite.frames[i].posites = new Vector2[cnt];
        for (int j = 0; j < cnt; j++) {
          // Uses the same y rule as the packed branch: -(part height + y).
          sprite.frames[i].posites[j] = new Vector2(framesInfo[i][j * 4 + 2], -partsH[framesInfo[i][j * 4]] - framesInfo[i][j * 4 + 3]);
        }
        sprite.frames[i].transes = new E_TRANSFORM[cnt];
        for (int j = 0; j < cnt; j++) {
          // The second of the four values is the transform code; unknown codes leave NONE.
          if (framesInfo[i][j * 4 + 1] == TRANS_NONE) sprite.frames[i].transes[j] = E_TRANSFORM.NONE;
          else if (framesInfo[i][j * 4 + 1] == TRANS_MIRROR_ROT180) sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT180;
          else if (framesInfo[i][j * 4 + 1] == TRANS_MIRROR) sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR;
          else if (framesInfo[i][j * 4 + 1] == TRANS_ROT180) sprite.frames[i].transes[j] = E_TRANSFORM.ROT180;
          else if (framesInfo[i][j * 4 + 1] == TRANS_MIRROR_ROT270) sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT270;
          else if (framesInfo[i][j * 4 + 1] == TRANS_ROT90) sprite.frames[i].transes[j] = E_TRANSFORM.ROT90;
          else if (framesInfo[i][j * 4 + 1] == TRANS_ROT270) sprite.frames[i].transes[j] = E_TRANSFORM.ROT270;
          else if (framesInfo[i][j * 4 + 1] == TRANS_MIRROR_ROT90) sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT90;
        }
        sprite.frames[i].centerPosite = new Vector2(framesPointBaseX[i], -framesPointBaseY[i]);
      }
    }
    // The array is shared, not copied; clearTmpData later nulls only the static field, so the
    // sprite keeps it.
    sprite.animates = animationsInfo;

    sprite.animatesTime = new float[animationsTimeFrameInterval.Length];
    for (int i = 0; i < animationsTimeFrameInterval.Length; i++) {
      // Milliseconds to seconds: 150 becomes 0.15.
      sprite.animatesTime[i] = animationsTimeFrameInterval[i] / 1000.0f;
    }

  }

  /// <summary>
  /// Reads fields in the order of the structure comment above. An unsupported type code logs an
  /// error; the value is left at 0 and no bytes are consumed for it.
  /// </summary>
  private static void loadSpriteV4() {
    partsXType = readByte();
    partsYType = readByte();
    partsWType = readByte();
    partsHType = readByte();

    framesInfoType = readByte();

    framesPointBaseXType = readByte();
    framesPointBaseYType = readByte();

    animationsInfoType = readByte();
    animationsTimeFrameIntervalType = readByte();

    // Counts are signed shorts, so a count above 32767 reads as negative. Allocating with it
    // throws, and loadSprite returns null.
    short partsCount = readShort();
    partsX = new float[partsCount];
    if (partsXType != TYPE_BYTE && partsXType != TYPE_SHORT && partsXType != TYPE_INT) {
      Debugger.addError("Load sprite: Data type partsXType " + partsXType + " not supported.");
    }
    partsY = new float[partsCount];
    if (partsYType != TYPE_BYTE && partsYType != TYPE_SHORT && partsYType != TYPE_INT) {
      Debugger.addError("Load sprite: Data type partsXType " + partsYType + " not supported.");
    }
    partsW = new float[partsCount];
    if (partsWType != TYPE_BYTE && partsWType != TYPE_SHORT && partsWType != TYPE_INT) {
      Debugger.addError("Load sprite: Data type partsWType " + partsWType + " not supported.");
    }
    partsH = new float[partsCount];
    if (partsHType != TYPE_BYTE && partsHType != TYPE_SHORT && partsHType != TYPE_INT) {
      Debugger.addError("Load sprite: Data type partsWType " + partsHType + " not supported.");
    }

    // The four values of each part are interleaved (x, y, w, h) rather than stored as separate
    // runs.
    for (int j = 0; j < partsCount; j++) {
      if (partsXType == TYPE_BYTE) {
        partsX[j] = readByte();
      } else if (partsXType == TYPE_SHORT) {
        partsX[j] = readShort();
      } else if (partsXType == TYPE_INT) {
        partsX[j] = readInt();
      } else {
        Debugger.addError("Load sprite: Data type partsXType " + partsXType + " not supported.");
      }

      if (partsYType == TYPE_BYTE) {
        partsY[j] = readByte();
      } else if (partsYType == TYPE_SHORT) {
        partsY[j] = readShort();
      } else if (partsYType == TYPE_INT) {
        partsY[j] = readInt();
      } else {
        Debugger.addError("Load sprite: Data type partsYType " + partsYType + " not supported.");
      }

      if (partsWType == TYPE_BYTE) {
        partsW[j] = readByte();
      } else if (partsWType == TYPE_SHORT) {
        partsW[j] = readShort();
      } else if (partsWType == TYPE_INT) {
        partsW[j] = readInt();
      } else {
        Debugger.addError("Load sprite: Data type partsWType " + partsWType + " not supported.");
      }

      if (partsHType == TYPE_BYTE) {
        partsH[j] = readByte();
      } else if (partsHType == TYPE_SHORT) {
        partsH[j] = readShort();
      } else if (partsHType == TYPE_INT) {
        partsH[j] = readInt();
      } else {
        Debugger.addError("Load sprite: Data type partsHType " + partsHType + " not supported.");
      }

    }

    // Frame count; each frame then holds base x, base y, a split count, and its rectangle data.
    short framesCount = readShort();

    framesInfo = new int[framesCount][];
    if (framesInfoType != TYPE_BYTE && framesInfoType != TYPE_SHORT && framesInfoType != TYPE_INT && framesInfoType != TYPE_INT_PACKED_ITXY) {
      Debugger.addError("Load sprite:Data type framesInfoType " + framesInfoType + " not supported.");
    }

    framesPointBaseX = new float[framesCount];
    if (framesPointBaseXType != TYPE_BYTE && framesPointBaseXType != TYPE_SHORT && framesPointBaseXType != TYPE_INT) {
      Debugger.addError("Load sprite:Data type framesPointBaseXType " + framesPointBaseXType + " not supported.");
    }

    framesPointBaseY = new float[framesCount];
    if (framesPointBaseYType != TYPE_BYTE && framesPointBaseYType != TYPE_SHORT && framesPointBaseYType != TYPE_INT) {
      Debugger.addError("Load sprite:Data type framesPointBaseYType " + framesPointBaseYType + " not supported.");
    }

    for (int j = 0; j < framesCount; j++) {

      /* Read baseframepoint */
      if (framesPointBaseXType == TYPE_BYTE) {
        framesPointBaseX[j] = readByte();
      } else if (framesPointBaseXType == TYPE_SHORT) {
        framesPointBaseX[j] = readShort();
      } else if (framesPointBaseXType == TYPE_INT) {
        framesPointBaseX[j] = readInt();
      } else {
        Debugger.addError("Load sprite: Data type framesPointBaseXType " + framesPointBaseXType + " not supported.");
      }
      if (framesPointBaseYType == TYPE_BYTE) {
        framesPointBaseY[j] = readByte();
      } else if (framesPointBaseYType == TYPE_SHORT) {
        framesPointBaseY[j] = readShort();
      } else if (framesPointBaseYType == TYPE_INT) {
        framesPointBaseY[j] = readInt();
      } else {
        Debugger.addError("Load sprite: Data type framesPointBaseYType " + framesPointBaseYType + " not supported.");
      }

      /* Read frames info */
      short splitSz = readShort();
      if (framesInfoType == TYPE_BYTE) {
        // Byte, short and int formats all reserve four slots per rectangle (splitSz << 2).
        framesInfo[j] = new int[splitSz << 2];
      } else if (framesInfoType == TYPE_SHORT) {
        framesInfo[j] = new int[splitSz << 2];
      } else if (framesInfoType == TYPE_INT) {
        framesInfo[j] = new int[splitSz << 2];
      } else if (framesInfoType == TYPE_INT_PACKED_ITXY) {
        // The packed format reserves one slot per rectangle.
        framesInfo[j] = new int[splitSz];
      } else {
        Debugger.addError("Load sprite: Data type framesInfoType " + framesInfoType + " not supported.");
      }

      for (int k = 0; k < splitSz; k++) {
        if (framesInfoType == TYPE_BYTE) {
          int i4 = k << 2;
          framesInfo[j][i4] = readByte();
          framesInfo[j][i4 + 1] = readByte();
          framesInfo[j][i4 + 2] = readByte();
          framesInfo[j][i4 + 3] = readByte();
        } else if (framesInfoType == TYPE_SHORT) {
          int i4 = k << 2;
          framesInfo[j][i4] = readShort();
          framesInfo[j][i4 + 1] = readShort();
          framesInfo[j][i4 + 2] = readShort();
          framesInfo[j][i4 + 3] = readShort();
        } else if (framesInfoType == TYPE_INT) {
          int i4 = k << 2;
          framesInfo[j][i4] = readInt();
          framesInfo[j][i4 + 1] = readInt();
          framesInfo[j][i4 + 2] = readInt();
          framesInfo[j][i4 + 3] = readInt();
        } else if (framesInfoType == TYPE_INT_PACKED_ITXY) {
          // The whole packed int is kept and decoded later in parseSprite.
          framesInfo[j][k] = readInt();
        } else {
          Debugger.addError("Load sprite: Data type framesInfoType " + framesInfoType + " not supported.");
        }
      }
    }

    // Animation sets follow the frames; each set holds a short count and then that many frame
    // indices.
    short animationsSetsCount = readShort();
    animationsInfo = new int[animationsSetsCount][];
    if (animationsInfoType != TYPE_BYTE && animationsInfoType != TYPE_SHORT && animationsInfoType != TYPE_INT) {
      Debugger.addError("Load sprite: Data type animationsInfoType " + animationsInfoType + " not supported.");
    }
    for (int i = 0; i < animationsSetsCount; i++) {
      short animationsCount = readShort();
      animationsInfo[i] = new int[animationsCount];
      if (animationsInfoType != TYPE_BYTE && animationsInfoType != TYPE_SHORT && animationsInfoType != TYPE_INT) {
        Debugger.addError("Load sprite: Data type animationsInfoType " + animationsInfoType + " not supported.");
      }
      for (int j = 0; j < animationsCount; j++) {
        if (animationsInfoType == TYPE_BYTE) {
          animationsInfo[i][j] = readByte();
        } else if (animationsInfoType == TYPE_SHORT) {
          animationsInfo[i][j] = readShort();
        } else if (animationsInfoType == TYPE_INT) {
          animationsInfo[i][j] = readInt();
        } else {
          Debugger.addError("Load sprite: Data type animationsInfoType " + animationsInfoType + " not supported.");
        }
      }
    }

    // Intervals come after all sets, one per set, in the same order as animationsInfo.
    animationsTimeFrameInterval = new int[animationsSetsCount];
    if (animationsTimeFrameIntervalType != TYPE_BYTE && animationsTimeFrameIntervalType != TYPE_SHORT && animationsTimeFrameIntervalType != TYPE_INT) {
      Debugger.addError("Load sprite: Data type animationsTimeFrameIntervalType " + animationsTimeFrameIntervalType + " not supported.");
    }
    for (int i = 0; i < animationsSetsCount; i++) {
      if (animationsTimeFrameIntervalType == TYPE_BYTE) {
        animationsTimeFrameInterval[i] = readByte();
      } else if (animationsTimeFrameIntervalType == TYPE_SHORT) {
        animationsTimeFrameInterval[i] = readShort();
      } else if (animationsTimeFrameIntervalType == TYPE_INT) {
        animationsTimeFrameInterval[i] = readInt();
      } else {
        Debugger.addError("Load sprite: Data type animationsTimeFrameIntervalType " + animationsTimeFrameIntervalType + " not supported.");
      }
    }

  }

  // Load Functions
  private static void checkEOF(int sz) {
    // Only logs. The caller's array read then throws IndexOutOfRangeException, which loadSprite
    // catches.
    if (curPos + sz > bytesData.Length)
      Debugger.addError("Load sprite end of file");
  }

  private static byte readByte() {
    checkEOF(1);
    byte l1 = (bytesData[curPos]);
    curPos++;
    return l1;
  }

  /// <summary>
  /// Big-endian signed short: bytes 0x01, 0x2C give 300, and 0xFF, 0xFF give -1 through the cast.
  /// </summary>
  private static short readShort() {
    checkEOF(2);
    byte l1 = (bytesData[curPos]);
    curPos++;
    byte l2 = (bytesData[curPos]);
    curPos++;
    return (short)(((l1) << 8) | (l2));
  }

  private static int readInt() {
    checkEOF(4);
    byte l1 = (bytesData[curPos]);
    curPos++;
    byte l2 = (bytesData[curPos]);
    curPos++;
    byte l3 = (bytesData[curPos]);
    curPos++;
    byte l4 = (bytesData[curPos]);
    curPos++;
    // Big-endian int; a first byte of 0x80 or more gives a negative result.
    return ((l1) << 24) | ((l2) << 16) | ((l3) << 8) | (l4);
  }

  // Simple data structers 
  public struct SSpriteFrame {
    public Rect[] sources;          // ordered as posites & transes!
    public Vector2[] posites;       // ordered as sources & transes!
    public E_TRANSFORM[] transes;   // ordered as posites & sources!
    /// <summary>
    /// Subtracted from every vertex position by the mesh builders, so this point becomes the mesh
    /// origin.
    /// </summary>
    public Vector2 centerPosite;    // point of base

    /// <summary>
    /// Builds a one-rectangle frame with zero offset, no transform and a zero origin. buildMeshNxN
    /// then spans (0, 0) to (width, height).
    /// </summary>
    public SSpriteFrame(CRect rect) {
      sources = new Rect[1];
      sources[0].x = rect.x;
      sources[0].y = rect.y;
      sources[0].width = rect.width;
      sources[0].height = rect.height;
      posites = new Vector2[1];
      posites[0] = new Vector2(0, 0);
      transes = new E_TRANSFORM[1];
      transes[0] = E_TRANSFORM.NONE;
      centerPosite = Vector2.zero;
    }
  }

  /// <summary>
  /// Values 0 to 7 equal the file's TRANS_ codes, so a file code maps by number, and COUNT is 8.
  /// MIRROR_ROT270 has no branch in either vertex or UV setup.
  /// </summary>
  public enum E_TRANSFORM {
    NONE = 0,
    MIRROR_ROT180 = 1,
    MIRROR = 2,
    ROT180 = 3,
    MIRROR_ROT270 = 4,
    ROT90 = 5,
    ROT270 = 6,
    MIRROR_ROT90 = 7,
    COUNT
  }

}
