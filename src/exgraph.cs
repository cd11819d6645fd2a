/*
 * Builds the quad meshes the game draws: single sprites, digit strings and gauges, bitmap-font
 * text with optional shadow or outline quads, free quad lists, and tiled or nine-slice window
 * frames. It also blends pixel blocks into Color arrays, instantiates models, toggles Animators,
 * and loads textures and a font table. The mesh builders either call tuneDroid on droray[st]
 * themselves or rely on a setup call (preSetNumber, setupText) that did. They then fill the
 * component's work vertex, UV, triangle and colour arrays, position the object with setObjectPos,
 * optionally move it to the UI layer, and activate it unless ANC_AOFF is set. Shared fields carry
 * data between calls: getSizeString leaves its result in mesvec2, makeGauge fills convBuffer for
 * drawGauge, setupWall stores wall settings that setupText copies, and droDiaIX numbers droDia
 * slots until resetDialog. tafRead must run before any text call, because layout reads the taf
 * arrays and searchFontCode searches tafCode.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class exgraph : GameContext{
  /// <summary>
  /// Triangle indices for a 4x4 vertex grid (vertex = row*4 + column, row 0 at the top), two
  /// triangles for each of the 9 cells, giving 54 indices. makeFreeWindow assigns this array
  /// itself, not a copy, to every window it builds, so changing an element changes all of those
  /// windows.
  /// </summary>
  int[] MF_TRIANGLES_F = {
     4, 0, 5, 5, 0, 1, 5, 1, 6, 6, 1, 2, 6, 2, 7, 7, 2, 3,
     8, 4, 9, 9, 4, 5, 9, 5, 10, 10, 5, 6, 10, 6, 11, 11, 6, 7,
     12, 8, 13, 13, 8, 9, 13, 9, 14, 14, 9, 10, 14, 10, 15, 15, 10, 11};
  /// <summary>
  /// The same grid with the centre cell (vertices 5, 6, 9, 10) left out, giving 48 indices.
  /// makeFreeWindow uses it when anc bit 256 is set, which leaves the middle of the frame empty.
  /// </summary>
  int[] MF_TRIANGLES_E = {
     4, 0, 5, 5, 0, 1, 5, 1, 6, 6, 1, 2, 6, 2, 7, 7, 2, 3,
     8, 4, 9, 9, 4, 5, 10, 6, 11, 11, 6, 7,
     12, 8, 13, 13, 8, 9, 13, 9, 14, 14, 9, 10, 14, 10, 15, 15, 10, 11};

public exgraph(){
}
// mat,x,y,z,u,v,w,h,anc,tw,th,oya,droray,st
// 特にwが0の時は一番基本的な表示を行う。
public void drawZoomImage(Material mat, float x, float y, float z, float u, float v, float w, float h,
    int anc, float tw, float th, GameObject oya, GameObject[] droray, int st) {
  // Bit 128 makes the quad centred on the position, so the alignment shifts below move by half
  // sizes instead of full sizes.
  bool centerMode = ((anc & 128) != 0);

  // Prepares slot st under oya as a sprite object before its renderer is touched.
  tuneDroid(oya, droray, st, COMPO_SPRITE);
  droray[st].GetComponent<Renderer>().sharedMaterial = mat;
  // With w 0 and a texture, the whole texture is the source rectangle and also the default display
  // size. Example: a 256x128 texture with w=0 and tw=0 gives w=256, h=128, tw=256, th=128.
  if(w == 0 && mat.mainTexture != null){
    w = mat.mainTexture.width;
    h = mat.mainTexture.height;
    if(tw == 0) {
      tw = w;
      th = h;
    }
  } else if(tw == 0) {
    // Display size falls back to the source size only when both tw and th are 0. A zero tw with a
    // nonzero th is passed on unchanged.
    if(th == 0) {
      tw = w;
      th = h;
    }
  }

  // 平面図形の作成
  if((anc & 256) != 0){
    // Bit 256 uses mesvec2 as the texture dimensions, i.e. whatever the last getSizeString or
    // other writer of that shared field left in it.
    setSpriteTex(droray[st], tw, th, mesvec2.x, mesvec2.y, u, v, w, h, centerMode);
  } else if(mat.mainTexture != null){
    setSpriteTex(droray[st], tw, th, mat.mainTexture.width, mat.mainTexture.height, u, v, w, h, centerMode);
  } else {
    // With no texture, UVs span the full 0..1 range on a unit-size texture.
    setSpriteTex(droray[st], tw, th, 1.0f, 1.0f, 0.0f, 0.0f, 1.0f, 1.0f, centerMode);
  }

  // 原点をアンカリングに合わせる。
  if(centerMode) {
    // In centred mode, bit 1 moves the centre left by half a width so the right edge lands on x.
    // Bit 2 leaves it centred. Neither bit moves it right so the left edge lands on x. Bits 4 and
    // 8 do the same for y.
    if((anc & 1) != 0) {
      x -= tw/2;
    } else if((anc & 2) == 0) {
      x += tw/2;
    }
    if((anc & 4) != 0) {
      y -= th/2;
    } else if((anc & 8) == 0) {
      y += th/2;
    }
  } else {
    // The quad's origin is its own corner, so bit 1 right-aligns by a full width and bit 2 centres
    // by half. Bits 4 and 8 do the same vertically.
    if((anc & 1) != 0) {
      x -= tw;
    } else if((anc & 2) != 0) {
      x -= tw/2;
    }
    if((anc & 4) != 0) {
      y -= th;
    } else if((anc & 8) != 0) {
      y -= th/2;
    }
  }

  // Bit 16 mirrors X and bit 32 mirrors Y through a negative scale. Without centring, the mirror
  // flips the quad about its corner, so x or y is pushed by tw or th to keep the same footprint.
  if((anc & 16) != 0) {
    if((anc & 32) != 0) {
      droray[st].transform.localScale = new Vector3(-1, -1, 1);
      if(! centerMode) {
        x += tw;
        y += th;
      }
    } else {
      droray[st].transform.localScale = new Vector3(-1, 1, 1);
      if(! centerMode) {
        x += tw;
      }
    }
  } else if((anc & 32) != 0) {
    droray[st].transform.localScale = new Vector3(1, -1, 1);
    if(! centerMode) {
      y += th;
    }
  }

  // The ANC_SLAVE bit is passed to setObjectPos as its last argument.
  setObjectPos(droray[st], x, y, z, ((anc & ANC_SLAVE) != 0));

  // 特殊属性の設定
  if(oya == uicame || (anc & ANC_UI) != 0) {
    // The object goes to the UI layer when it is parented to uicame or ANC_UI is set.
    droray[st].layer = UI_LAYER;
  }

  // The object is left inactive when ANC_AOFF is set, so it can be built now and shown later.
  droray[st].SetActive((anc & ANC_AOFF) == 0);
}

// 数値表示情報の初期設定
public void preSetNumber(Material mat, int anc, GameObject oya, GameObject[] droray, int st,
    float[] tbl, float tex, float tey) {

  // Must run before drawImageNumber on the same slot, which reads the Number component without
  // preparing it.
  tuneDroid(oya, droray, st, COMPO_NUMBER);

  // The material needs a main texture, because its width and height become the divisors for every
  // digit UV.
  Number nob = (Number)droray[st].GetComponent(typeof(Number));
  droray[st].GetComponent<Renderer>().sharedMaterial = mat;
  nob.texSize.x = mat.mainTexture.width;
  nob.texSize.y = mat.mainTexture.height;

  // tbl is a list of extra quads, 10 floats each, laid out as addOptionMesh reads them. optVol is
  // the whole count, so a 25-float table gives 2 entries and the last 5 floats are ignored.
  if(tbl != null){
    // inMode is cleared whenever a different table replaces a non-null one, or the option texture
    // origin changes.
    if(nob.optbl != null && nob.optbl != tbl) {
      nob.inMode = 0;
    }
    nob.optbl = tbl;
    nob.optVol = tbl.Length/10;
    if(nob.optex != tex || nob.optey != tey) {
      nob.inMode = 0;
      nob.optex = tex;
      nob.optey = tey;
    }
  } else {
    // A null table removes the extra quads, so drawImageNumber reserves none.
    nob.optbl = null;
    nob.optVol = 0;
  }

  // Layer selection happens here, since drawImageNumber only checks ANC_UI.
  if(oya == uicame || (anc & ANC_UI) != 0) {
    droray[st].layer = UI_LAYER;
  }
}

// x,y,z,kt,dt,ts,sz,ds,sp,stp,anc,droray,st
public void drawImageNumber(float x, float y, float z, int kt, int dt, int ts, int sz, int ds,
    float sp, float stp, int anc, GameObject[] droray, int st) {

  // ix is the first buffer index shown, cx the number of blank leading cells, and ss the buffer
  // end index used to address glyphs.
  int ix, cx;
  Number nob = (Number)droray[st].GetComponent(typeof(Number));

  int ss;

// 表示サイズ、テクスチャ位置、文字サイズを取り出す。
  float otX = (ds >> 16) & 0xFFFF;
  // Each int packs two 16-bit values. ds gives the on-screen cell width (otX) and height (teX). ts
  // gives the glyph strip's texture x origin (coy) and top offset (csz). sz gives the glyph width
  // (chs) and height (sm) in the texture. Example: ds = (24<<16)|32 gives otX 24, teX 32.
  float teX = ds & 0xFFFF;
  float coy = (ts >> 16) & 0xFFFF;
  float csz = ts & 0xFFFF;
  float chs = (sz >> 16) & 0xFFFF;
  float sm = sz & 0xFFFF;
  float cht, stps;
  float om = 0;
  float wax = 0;
// 数値から配列にフォントコードを作る。
  if(dt >= 0){
    // A non-negative dt is the value to show. The code below reads its digits from convBuffer,
    // right-aligned in 8 places when kt's low byte is 8 or less.
    posBuf = convBuffer;
    convBCD(dt);
// 0を消す。cxが飛ばす桁数
    sz = 0;
    cx = 0;
    // kt's low byte is the digit count. Bit 0x100 keeps leading zeros. Bit 0x200 drops the blank
    // cells those zeros would leave.
    ss = (kt & 0xFF);
// 配列の範囲
    if(ss <= 8){
      // Example: kt=5 and 8 buffer places give ix=3, so places 3..7 are shown.
      ix = 8 - ss;
      ss = 8;
    } else {
      ix = 0;
    }
// 0を消すかどうか
    if((kt & 0x100) == 0){
      // Leading zeros are skipped, but the loop stops at ss-1, so at least one digit (a lone 0) is
      // always drawn. Example: 42 in 5 places has zeros at 3, 4 and 5, so ix ends at 6, sz is 2,
      // and cx is 3 unless 0x200 is set.
      for(;ix < ss-1;ix++){
        if(convBuffer[ix] != 0){
          break;
        }
        // Counting skipped zeros in cx keeps the remaining digits in their right-aligned columns.
        // With 0x200 they start at the left edge instead.
        if((kt & 0x200) == 0){
          cx++;
        }
      }
    }
    sz = ss - ix;
  } else {
    // dt -2 uses posBuf as it already is. posBuf is set back to null at the end of this method, so
    // it must be assigned again before each such call.
    if(dt != -2){
      posBuf = convBuffer;
    }
    // A negative dt draws kt's low byte of codes straight from the buffer. dt -100 or below starts
    // reading -100-dt places in. Example: dt=-103 and sz=4 give ss=7, so indices 3..6 are read.
    sz = (kt & 0xFF);
    cx = 0;
    ss = (dt > -100 ? 0 : -100 - dt) + sz;
  }
// 表示の大きさを計算する。
  cht = sz == 0 ? 0 : (sz + cx) * (otX + stp) - stp;
  // Bit 1 shifts left by the full width (right-aligned) and bit 2 by half. This om shift is also
  // applied to the option quads.
  if((anc & 1) != 0) {
    om = -cht;
  } else if((anc & 2) != 0) {
    om = -cht/2;
  }
  // The digits hang down from y by default. Bit 4 lifts them by a full cell height so they sit
  // above y, and bit 8 centres them.
  if((anc & 4) != 0) {
    wax = -teX;
  } else if((anc & 8) != 0) {
    wax = -teX/2;
  }
  
// メッシュの大きさを決める。
  nob.createArray(sz + nob.optVol);
  nob.skipVolm = cx;
  nob.nowAnc = anc;
  if(nob.optVol > 0) {
    addOptionMesh(nob, 0, om, wax);
  }
// 大雑把な座標を決める。
  kt = nob.optVol + sz;
  // The first digit starts after the blank cells, which keeps right alignment when zeros are
  // suppressed.
  cht = cx * (otX + stp);
  for(ix = nob.optVol;ix < kt;ix++) {
    // Vertex order within each quad: 0 bottom-left, 1 top-left, 2 bottom-right, 3 top-right,
    // matching the triangles (0,1,2) and (2,1,3) written below.
    nob.workVertices[ix * 4].x = nob.workVertices[ix * 4 + 1].x = cht + om;
    nob.workVertices[ix * 4 + 2].x = nob.workVertices[ix * 4 + 3].x = cht + otX + om;
    nob.workVertices[ix * 4].y = nob.workVertices[ix * 4 + 2].y = -teX - wax;
    nob.workVertices[ix * 4 + 1].y = nob.workVertices[ix * 4 + 3].y = -wax;
    nob.workVertices[ix * 4].z = nob.workVertices[ix * 4 + 1].z =
    nob.workVertices[ix * 4 + 2].z = nob.workVertices[ix * 4 + 3].z = 0;
    cht += otX + stp;
  }

// テクスチャ座標を決める。テクスチャと比率が違うとここで調整。
  for(ix = nob.optVol;ix < kt;ix++) {
    // otX and teX are reused here as UV values. The cell sizes they held are no longer needed
    // because the vertices are already placed. ix + ss - kt walks the buffer from ss-sz to ss-1.
    stps = posBuf[ix + ss - kt];
    // Glyphs sit side by side in the texture with sp pixels between them. Example: coy=0, chs=20,
    // sp=2 and code 3 give u from 66 to 86 pixels, divided by texture width.
    cht = stps * chs + stps * sp + coy;
    otX = cht/nob.texSize.x;
    teX = (cht + chs)/nob.texSize.x;
    nob.workUVs[ix * 4].x = nob.workUVs[ix * 4 + 1].x = otX;
    nob.workUVs[ix * 4 + 2].x = nob.workUVs[ix * 4 + 3].x = teX;

    // csz and sm are measured down from the texture's top edge and are converted to Unity's
    // bottom-up v here.
    otX = (nob.texSize.y - csz)/nob.texSize.y;
    teX = (nob.texSize.y - csz - sm)/nob.texSize.y;
    nob.workUVs[ix * 4].y = nob.workUVs[ix * 4 + 2].y = teX;
    nob.workUVs[ix * 4 + 1].y = nob.workUVs[ix * 4 + 3].y = otX;
  }
  for(ix = nob.optVol;ix < kt;ix++) {
    nob.workTriangles[ix * 6] = ix * 4;
    nob.workTriangles[ix * 6 + 1] = ix * 4 + 1;
    nob.workTriangles[ix * 6 + 2] = ix * 4 + 2;
    nob.workTriangles[ix * 6 + 3] = ix * 4 + 2;
    nob.workTriangles[ix * 6 + 4] = ix * 4 + 1;
    nob.workTriangles[ix * 6 + 5] = ix * 4 + 3;
  }
// 頂点カラー
  for(ix = nob.optVol * 4;ix < kt * 4;ix += 4) {
    // Every digit and option quad takes the component's vertexColor.
    nob.workColors[ix] = nob.workColors[ix + 1] =
    nob.workColors[ix + 2] = nob.workColors[ix + 3] = nob.vertexColor;
  }

  // posBuf is cleared after use, so a dt -2 call needs a fresh assignment each time.
  posBuf = null;
  // The object is deactivated while it is repositioned and its data is handed over, then
  // re-enabled at the end.
  droray[st].SetActive(false);
  setObjectPos(droray[st], x, y, z, ((anc & ANC_SLAVE) != 0));
  // Called only after all four work arrays are filled.
  nob.reactionData(31);

  // ANC_UI is checked on the anc passed here. The parent check was done in preSetNumber.
  if((anc & ANC_UI) != 0) {
    droray[st].layer = UI_LAYER;
  }

  droray[st].SetActive((anc & ANC_AOFF) == 0);
}

// 数値表示用、オプションの表現
void addOptionMesh(Number nob, int sta, float anx, float any){
  // Each table entry is 10 floats: [0] how strongly the number's alignment shift moves the quad,
  // [1],[2],[3] x, y (downward) and z, [4],[5] texture offset from optex/optey, [6],[7] texture
  // size, [8],[9] quad width and height.
  float[] darx = nob.optbl;
  float otX;
  float teX;
  float chx;
  int end;
  int ix, iy;

// x,y
  end = sta + nob.optVol;
  iy = 0;
  for(ix = sta;ix < end; ix++){
    chx = darx[iy];
    // Example: an entry with [0]=1 follows the number's anx/any shift fully, while [0]=0 keeps the
    // quad fixed relative to the object.
    nob.workVertices[ix*4].x = nob.workVertices[ix*4+1].x = darx[iy+1] + anx * chx;
    nob.workVertices[ix*4+2].x = nob.workVertices[ix*4+3].x = darx[iy+1] + darx[iy+8] + anx * chx;
    // y grows downward in the table and is negated here. The bottom edge is entry [2] plus the
    // height [9].
    nob.workVertices[ix*4].y = nob.workVertices[ix*4+2].y = -darx[iy+2] - darx[iy+9] - any * chx;
    nob.workVertices[ix*4+1].y = nob.workVertices[ix*4+3].y = -darx[iy+2] - any * chx;
    nob.workVertices[ix*4].z = nob.workVertices[ix*4+1].z =
    nob.workVertices[ix*4+2].z = nob.workVertices[ix*4+3].z = darx[iy+3];
    iy += 10;
  }
// u,v
  iy = 0;
  for(ix = sta; ix < end;ix++){
    // Texture offsets are relative to the optex/optey origin that preSetNumber stored, and v is
    // flipped from top-down pixels.
    otX = (nob.optex + darx[iy+4])/nob.texSize.x;
    teX = (nob.optex + darx[iy+4] + darx[iy+6])/nob.texSize.x;
    nob.workUVs[ix*4].x = nob.workUVs[ix*4+1].x = otX;
    nob.workUVs[ix*4+2].x = nob.workUVs[ix*4+3].x = teX;
    otX = (nob.texSize.y - nob.optey - darx[iy+5])/nob.texSize.y;
    teX = (nob.texSize.y - nob.optey - darx[iy+5] - darx[iy+7])/nob.texSize.y;
    nob.workUVs[ix*4].y = nob.workUVs[ix*4+2].y = teX;
    nob.workUVs[ix*4+1].y = nob.workUVs[ix*4+3].y = otX;
    iy += 10;
  }
  // Same two-triangle pattern and vertex order as the digit quads.
  for(ix = sta; ix < end;ix++) {
    nob.workTriangles[ix*6] = ix*4;
    nob.workTriangles[ix*6+1] = ix*4+1;
    nob.workTriangles[ix*6+2] = ix*4+2;
    nob.workTriangles[ix*6+3] = ix*4+2;
    nob.workTriangles[ix*6+4] = ix*4+1;
    nob.workTriangles[ix*6+5] = ix*4+3;
  }
  for(ix = sta * 4; ix < end * 4; ix += 4) {
    nob.workColors[ix] = nob.workColors[ix+1] =
      nob.workColors[ix+2] = nob.workColors[ix+3] = nob.vertexColor;
  }
}

public void drawGauge(Material mat, float x, float y, float z, int kt, int ts, int sz,
    float sp, float stp, GameObject[] droray, int st) {
  // The gauge is re-prepared on every call with anc 0 under macame and no option table.
  preSetNumber(mat, 0, macame, droray, st, null, 0, 0);
  // 256 sets the keep-leading-zeros bit so every cell is drawn. dt -1 reads kt codes from
  // convBuffer index 0, so makeGauge must fill it first. ds is passed the glyph size sz, so each
  // cell's display size equals its texture size.
  drawImageNumber(x, y, z, 256 + kt, -1, ts, sz, sz, sp, stp, 0, droray, st);
}

// gauge用フォント作成 int vo, int kt, int onm, int ofm
public void makeGauge(int vo, int kt, int onm, int ofm){
  // Fills convBuffer places 0..kt-1 with onm for the first vo and ofm for the rest. Example: vo=3,
  // kt=5 gives onm,onm,onm,ofm,ofm. A vo of kt or more gives all onm, and 0 or less gives all ofm.
  int chx;
  for(chx = 0;chx < kt;chx++){
    convBuffer[chx] = chx < vo ? onm : ofm;
  }
}

// テキストの初期化
public void setupText(float fsx, float fsy, float ch, int col,
    int anc, GameObject oya, GameObject[] droray, int st){
  
  // Must run before drawTextS, which reads the Mojida fields set here without preparing the slot.
  tuneDroid(oya, droray, st, COMPO_MOJIDA);

  Mojida moj = (Mojida)droray[st].GetComponent(typeof(Mojida));
  // All text uses the font texture matbox[MAB_TFONT]. Its size divides every glyph UV.
  droray[st].GetComponent<Renderer>().sharedMaterial = matbox[MAB_TFONT];
  moj.texSize.x = matbox[MAB_TFONT].mainTexture.width;
  moj.texSize.y = matbox[MAB_TFONT].mainTexture.height;

  // Without bit 32, the RGB channels are halved (each byte / 510) and alpha is fixed at 0.5, so
  // 0xFFFFFF becomes (0.5,0.5,0.5,0.5). Bit 32 takes full-range RGB and alpha from the top byte.
  if((anc & 32) == 0){
    moj.vertexColor = new Color(((col >> 16) & 0xFF)/510.0f, ((col >> 8) & 0xFF)/510.0f,
       (col & 0xFF)/510.0f, 0.5f);
  }else{
    moj.vertexColor = new Color(((col >> 16) & 0xFF)/255.0f, ((col >> 8) & 0xFF)/255.0f,
       (col & 0xFF)/255.0f, ((col >> 24) & 0xFF)/255.0f);
  }
  // fosx and fosy are the font size used to scale glyph metrics. crsz is the line step.
  moj.fosx = fsx;
  moj.fosy = fsy;
  moj.crsz = ch;

  // Wall settings are copied from the last setupWall call only when ANC_WALL is set. This method
  // does not assign wall otherwise.
  if((anc & ANC_WALL) != 0){
    moj.wall = textWall;
    moj.wsz = textWSize;
    moj.wallColor = textWColor;
  }
}

public void setupWall(int mode, float sz, int col){
  // mode 0 draws no wall, a negative mode adds one offset shadow quad per glyph, and a positive
  // mode adds four offset quads (left, right, up, down). sz is the offset scale. The int colour is
  // halved with alpha 0.5, as in setupText's default.
  textWall = mode;
  textWSize = sz;
  textWColor = new Color(((col >> 16) & 0xFF)/510.0f, ((col >> 8) & 0xFF)/510.0f,
     (col & 0xFF)/510.0f, 0.5f);
}

/// <summary>
/// Same as the int overload, but the Color is used as given.
/// </summary>
public void setupWall(int mode, float sz, Color col){
  textWall = mode;
  textWSize = sz;
  textWColor = col;
}

// 文字列表示 str,x,y,z,anc,fs,ch,col,droray,st
public void drawText(string str, float x, float y, float z,
     int anc, float fs, float ch, int col, GameObject[] droray, int st) {
  // Parents to uicame and uses one size for both axes. xm 0 means no width limit.
  setupText(fs, fs, ch, col, anc, uicame, droray, st);
  drawTextS(str, x, y, z, 0, anc, droray, st);
}

//  x,y,z,anc,fs,cl,col,oya,droray,st
public void drawText(string str, float x, float y, float z,
     int anc, float fs, float ch, int col, GameObject oya, GameObject[] droray, int st) {
  setupText(fs, fs, ch, col, anc, oya, droray, st);
  drawTextS(str, x, y, z, 0, anc, droray, st);
}

//  x,y,z,anc,fsx,fsy,ch,col,oya,droray,st
public void drawText(string str, float x, float y, float z, int anc,
    float fsx, float fsy, float ch, int col, GameObject oya, GameObject[] droray, int st){
  // Separate horizontal and vertical font sizes. xm 0 means no width limit.
  setupText(fsx, fsy, ch, col, anc, oya, droray, st);
  drawTextS(str, x, y, z, 0, anc, droray, st);
}

// x,y,z,xm,anc,fsx,fsy,ch,col,oya,droray,st
public void drawText(string str, float x, float y, float z, float xm, int anc,
    float fsx, float fsy, float ch, int col, GameObject oya, GameObject[] droray, int st){
  // xm is the maximum line width. Lines wider than this are shrunk horizontally in drawTextS.
  setupText(fsx, fsy, ch, col, anc, oya, droray, st);
  drawTextS(str, x, y, z, xm, anc, droray, st);
}

// droray,st より後は文字描画の本体
public void drawTextS(string str, float x, float y, float z, float xm, int anc,
    GameObject[] droray, int st){
  // lx is the glyph count, end the read position in str, ecnt the current line, jx the first
  // vertex of the current glyph group, woy the pen x, and bx the baseline y.
  int ix, lx, hx;
  int end = 0, ecnt = 0;
  int kx, sech;
  int jx, istw;
  float bx, woy, wag, soffx=0;
  float vx1, vx2, vy1, vy2;
  float wax, wix;
  // With ANC_SLIDE set, the text is rebuilt in place. Alignment comes from the anc stored by the
  // last non-slide call, and setObjectPos is skipped.
  bool rep = ((anc & ANC_SLIDE)==0);
  bool wax2 = false;
  
  Mojida moj = (Mojida)droray[st].GetComponent(typeof(Mojida));

// 最大の横幅を計算するらしい
  if((anc & ANC_NOSIZE) == 0 || xm > 0){
    // getSizeString fills moj.linew with each line's width and mesvec2 with the block size, and
    // returns the glyph count. linew must have a slot for every line.
    lx = getSizeString(str, moj.fosx, moj.fosy, moj.crsz, moj.linew);
// 指定値が大きければ文字の大きさを変える。
    if(xm > 0 && mesvec2.x > xm){
      wag = xm/mesvec2.x;
      mesvec2.x *= wag;
      // Without ANC_NOSIZE, the whole block is narrowed uniformly. fosx and every line width are
      // scaled by the same wag.
      if((anc & ANC_NOSIZE) == 0){
        moj.fosx *= wag;
        jx = 0;
        for(;jx < moj.linew.Length;jx++){
          moj.linew[jx] *= wag;
        }
        jx = 0;
      }else{
        soffx = moj.fosx;
        wax2 = true;
        if(moj.linew[0] > xm){
          wag = xm/moj.linew[0];
          moj.fosx *= wag;
          moj.linew[0] *= wag;
        }
      }
    }
    // moj.size gets the possibly narrowed block size. The vertical alignment below reads it.
    moj.size = mesvec2;
  }else{
    // Only counts glyphs, so moj.size and moj.linew keep their earlier values, and alignment uses
    // them as they stand.
    lx = getLongString(str);
  }

  // The stored anc must be replaced before any alignment bit is read below, so that slide updates
  // keep the original alignment.
  if(rep){
    moj.nowAnc = anc;
  }else{
    anc = moj.nowAnc;
  }
  
// 文字列の基点の初期化
  bx = woy = 0.0f;
  // Bit 1 right-aligns and bit 2 centres each line using that line's own width.
  if((anc & 1) != 0) {
    woy = -moj.linew[0];
  } else if((anc & 2) != 0) {
    woy = -moj.linew[0]/2;
  }

  // Text grows downward from y. Bit 4 starts the first baseline a full block height up so the
  // block ends at y, and bit 8 half that.
  if((anc & 4) != 0) {
    bx = moj.size.y;
  } else if((anc & 8) != 0) {
    bx = moj.size.y/2;
  }
    
// ワイヤフレームの追加
  if(moj.wall == 0){
    // hx is the total quad count, sech the vertices per glyph group, and istw the offset of the
    // glyph quad inside its group. Shadow or outline quads come first in each group and the glyph
    // quad follows them.
    hx = lx;  sech = 4;  istw = 0;
  }else if(moj.wall < 0){
    hx = lx * 2;  sech = 8;  istw = 4;
  }else{
    hx = lx * 5;  sech = 20;  istw = 16;
  }

  // Quad slots are sized from lx, so the main loop must emit exactly lx glyphs.
  moj.createArray(hx);

// 三角形座標の決定 まず二角形を決める。
  for(ix = 0;ix < hx;ix++) {
    moj.workTriangles[ix * 6] = ix * 4;
    moj.workTriangles[ix * 6 + 1] = ix * 4 + 1;
    moj.workTriangles[ix * 6 + 2] = ix * 4 + 2;
    moj.workTriangles[ix * 6 + 3] = ix * 4 + 2;
    moj.workTriangles[ix * 6 + 4] = ix * 4 + 1;
    moj.workTriangles[ix * 6 + 5] = ix * 4 + 3;
  }
  
  // Glyph metrics are stored for a size of 32, so values are scaled by size/32. Example: wsz 2 at
  // fosx 64 offsets the wall by 4.
  wix = moj.wsz * moj.fosx/32;
  wax = moj.wsz * moj.fosy/32;

  jx = 0;

  // ix counts emitted glyphs, not characters. Every character that produces no quad does ix-- and
  // continue, so the loop reads str until lx glyphs are placed.
  for(ix = 0;ix < lx;ix++) {
// フォントコードの取得　改行チェック
    char chk = str[end++];
    kx = chk;
    // A newline starts the next line: the per-line shrink factor is recomputed, the pen x is reset
    // to that line's alignment, and the baseline drops by crsz.
    if(chk == '\n') {
      ecnt++;
      if(wax2) {
        if(moj.linew[ecnt] > xm){
          wag = xm/moj.linew[ecnt];
          moj.fosx = soffx * wag;
          moj.linew[ecnt] *= wag;
        }else{
          moj.fosx = soffx;
        }
        wix = moj.wsz * moj.fosx/32;
      }

      if((anc & 1) != 0) {
        woy = -moj.linew[ecnt];
      } else if((anc & 2) != 0) {
        woy = -moj.linew[ecnt]/2;
      }else{
        woy = 0;
      }
      bx -= moj.crsz;
      ix--;
      continue;
    }

// フォントコードへの変換 エスケープチェック
//      '^',C,x:頂点カラーの変更,R,x,#,#,#,#:矩形開始位置の指定
    if(kx == '^') {
      // Escapes are ^Cn (colour pair n from focol), ^Zn (store the pen position in fbpos) and ^Rn
      // followed by four characters (parsed as an int into fbret[n]), with n a digit.
      if(end < str.Length){
        kx = str[end++];
        if(kx == 'C') {
          kx = str[end++] - '0';
          if(kx >= 0 && kx < 10){
            // focol holds colours in pairs: even entries are glyph colours and odd entries wall
            // colours. Digit n selects entries 2n and 2n+1.
            moj.vertexColor = focol[kx * 2];
            moj.wallColor = focol[kx * 2 + 1];
            ix--;
            continue;
          }
        } else if(kx == 'Z') {
          kx = str[end++] - '0';
          if(kx >= 0 && kx < 10){
            // The stored x is the pen x and the stored y is -bx, so fbpos is in the text's own
            // coordinates, not in world space.
            fbpos[kx * 2] =  woy;
            fbpos[kx * 2 + 1] = -bx;
            ix--;
            continue;
          }
        } else if(kx == 'R') {
          kx = str[end++] - '0';
          if(kx >= 0 && kx < 10){
            // int.Parse reads exactly four characters after the digit, which are then skipped.
            fbret[kx] = int.Parse(str.Substring(end, 4));
            end += 4;
            ix--;
            continue;
          }
        }
      }
      // A '^' at the end of the string or before a letter that is not a command is drawn as the
      // '^' glyph. end-- steps back so the following character is read normally on the next pass.
      kx = searchFontCode('^');
      end--;
    } else if(kx == '\r' || (kx = searchFontCode(kx)) < 0){
      ix--;
      continue;
    }

    // The glyph quad's vertices follow the group's wall quads.
    hx = jx + istw;
// 文字頂点の計算
    vx1 = woy + tafOfX[kx] * moj.fosx/32;
    vx2 = woy + (tafOfX[kx] + tafSzX[kx]) * moj.fosx/32;
    vy1 = bx - (tafOfY[kx] + tafSzY[kx]) * moj.fosy/32;
    vy2 = bx - tafOfY[kx] * moj.fosy/32;
    moj.workVertices[hx].x = moj.workVertices[hx+1].x = vx1;
    moj.workVertices[hx+2].x = moj.workVertices[hx+3].x = vx2;
    moj.workVertices[hx].y = moj.workVertices[hx+2].y = vy1;
    moj.workVertices[hx+1].y = moj.workVertices[hx+3].y = vy2;
    moj.workVertices[hx].z = moj.workVertices[hx+1].z =
        moj.workVertices[hx+2].z = moj.workVertices[hx+3].z = 0;
// ワイヤフレームの頂点
    if(moj.wall < 0){
      // Shadow: one copy shifted right by wix and down by wax.
      moj.workVertices[jx].x = moj.workVertices[jx+1].x = vx1 + wix;
      moj.workVertices[jx+2].x = moj.workVertices[jx+3].x = vx2 + wix;
      moj.workVertices[jx].y = moj.workVertices[jx+2].y = vy1 - wax;
      moj.workVertices[jx+1].y = moj.workVertices[jx+3].y = vy2 - wax;
      moj.workVertices[jx].z = moj.workVertices[jx+1].z =
          moj.workVertices[jx+2].z = moj.workVertices[jx+3].z = 0;
    }else if(moj.wall > 0){
      // Outline: four copies shifted right, left, down and up, occupying the first 16 vertices of
      // the group.
      moj.workVertices[jx].x = moj.workVertices[jx+1].x = vx1 + wix;
      moj.workVertices[jx+2].x = moj.workVertices[jx+3].x = vx2 + wix;
      moj.workVertices[jx+4].x = moj.workVertices[jx+5].x = vx1 - wix;
      moj.workVertices[jx+6].x = moj.workVertices[jx+7].x = vx2 - wix;
      moj.workVertices[jx+8].x = moj.workVertices[jx+9].x =
      moj.workVertices[jx+12].x = moj.workVertices[jx+13].x = vx1;
      moj.workVertices[jx+10].x = moj.workVertices[jx+11].x =
      moj.workVertices[jx+14].x = moj.workVertices[jx+15].x = vx2;
      moj.workVertices[jx].y = moj.workVertices[jx+2].y =
      moj.workVertices[jx+4].y = moj.workVertices[jx+6].y = vy1;
      moj.workVertices[jx+8].y = moj.workVertices[jx+10].y = vy1 - wax;
      moj.workVertices[jx+12].y = moj.workVertices[jx+14].y = vy1 + wax;
      moj.workVertices[jx+1].y = moj.workVertices[jx+3].y =
      moj.workVertices[jx+5].y = moj.workVertices[jx+7].y = vy2;
      moj.workVertices[jx+9].y = moj.workVertices[jx+11].y = vy2 - wax;
      moj.workVertices[jx+13].y = moj.workVertices[jx+15].y = vy2 + wax;
      moj.workVertices[jx].z = moj.workVertices[jx+1].z =
          moj.workVertices[jx+2].z = moj.workVertices[jx+3].z =
          moj.workVertices[jx+4].z = moj.workVertices[jx+5].z =
          moj.workVertices[jx+6].z = moj.workVertices[jx+7].z =
          moj.workVertices[jx+8].z = moj.workVertices[jx+9].z =
          moj.workVertices[jx+10].z = moj.workVertices[jx+11].z =
          moj.workVertices[jx+12].z = moj.workVertices[jx+13].z =
          moj.workVertices[jx+14].z = moj.workVertices[jx+15].z = 0;
    }
    
// テクスチャ座標と頂点カラー
    vx1 = tafTeX[kx]/moj.texSize.x;
    vx2 = (tafTeX[kx] + tafSzX[kx])/moj.texSize.x;
    vy1 = (moj.texSize.y - tafTeY[kx] - tafSzY[kx])/moj.texSize.y;
    vy2 = (moj.texSize.y - tafTeY[kx])/moj.texSize.y;
    moj.workUVs[hx].x = moj.workUVs[hx+1].x = vx1;
    moj.workUVs[hx+2].x = moj.workUVs[hx+3].x = vx2;
    moj.workUVs[hx].y = moj.workUVs[hx+2].y = vy1;
    moj.workUVs[hx+1].y = moj.workUVs[hx+3].y = vy2;
    moj.workColors[hx] = moj.workColors[hx+1] = 
        moj.workColors[hx+2] = moj.workColors[hx+3] = moj.vertexColor;

// ワイヤフレームのテクスチャと頂点カラー
    if(moj.wall != 0){
      // Wall quads reuse the glyph's UVs and take wallColor instead of vertexColor.
      moj.workUVs[jx].x = moj.workUVs[jx+1].x = vx1;
      moj.workUVs[jx+2].x = moj.workUVs[jx+3].x = vx2;
      moj.workUVs[jx].y = moj.workUVs[jx+2].y = vy1;
      moj.workUVs[jx+1].y = moj.workUVs[jx+3].y = vy2;
      moj.workColors[jx] = moj.workColors[jx+1] = 
          moj.workColors[jx+2] = moj.workColors[jx+3] = moj.wallColor;
      if(moj.wall > 0){
        moj.workUVs[jx+4].x = moj.workUVs[jx+5].x =
        moj.workUVs[jx+8].x = moj.workUVs[jx+9].x =
        moj.workUVs[jx+12].x = moj.workUVs[jx+13].x = vx1;

        moj.workUVs[jx+6].x = moj.workUVs[jx+7].x =
        moj.workUVs[jx+10].x = moj.workUVs[jx+11].x =
        moj.workUVs[jx+14].x = moj.workUVs[jx+15].x = vx2;

        moj.workUVs[jx+4].y = moj.workUVs[jx+6].y =
        moj.workUVs[jx+8].y = moj.workUVs[jx+10].y =
        moj.workUVs[jx+12].y = moj.workUVs[jx+14].y = vy1;

        moj.workUVs[jx+5].y = moj.workUVs[jx+7].y =
        moj.workUVs[jx+9].y = moj.workUVs[jx+11].y =
        moj.workUVs[jx+13].y = moj.workUVs[jx+15].y = vy2;
        
        moj.workColors[jx+4] = moj.workColors[jx+5] =
        moj.workColors[jx+6] = moj.workColors[jx+7] =
        moj.workColors[jx+8] = moj.workColors[jx+9] =
        moj.workColors[jx+10] = moj.workColors[jx+11] =
        moj.workColors[jx+12] = moj.workColors[jx+13] =
        moj.workColors[jx+14] = moj.workColors[jx+15] = moj.wallColor;
      }
    }
    // jx moves to the next group, and the pen advances by the glyph's scaled advance width, not
    // its drawn width.
    jx += sech;
    woy += tafXad[kx] * moj.fosx/32;
  }

// 平面図形の作成
  if(rep){
    // Repositioning happens only when this is not a slide update.
    setObjectPos(droray[st], x, y, z, ((anc & ANC_SLAVE) != 0));
  }
  // Called only after every quad's arrays are filled.
  moj.reactionData(31);

// 特殊属性
  if((anc & ANC_UI) != 0) {
    droray[st].layer = UI_LAYER;
  }

  // Under a slide update, ANC_UI and ANC_AOFF also come from the stored anc.
  droray[st].SetActive((anc & ANC_AOFF) == 0);
}

// 文字サイズから行を判定する。droray,st
public void setSizeText(string str, GameObject[] droray, int st){
  // Recomputes moj.size and moj.linew for a new string with the current font settings, without
  // rebuilding the mesh.
  Mojida obj = (Mojida)droray[st].GetComponent(typeof(Mojida));

  // linew must have one slot per line.
  getSizeString(str, obj.fosx, obj.fosy, obj.crsz, obj.linew);
  obj.size = mesvec2;
}

// 文字列のサイズを計算する。
public int getSizeString(string str, float fsx, float fsy, float csz, float[] istw){
  // Returns the count of drawable glyphs. It leaves the widest line and the total height in
  // mesvec2, and each line's width in istw when istw is not null.
  int all = str.Length;
  int kx, wsx = 0, istc = 0;
  char chkc;
  float csmx = 0, csmy = 0, csmw = 0;

  // mojiError flags that some character was skipped ('\r' or not in the font). mojiCommand flags
  // that an escape was seen.
  mojiError = false;
  mojiCommand = false;
  for(int ix = 0;ix < all;ix++) {
    // Height grows by csz per newline, plus fsy for the last line. Example: "AB\nC" with csz 40,
    // fsy 32 and 20-unit advances at fsx 32 gives line widths 40 and 20, mesvec2 (40, 72), and a
    // return value of 3.
    if((chkc = str[ix]) == '\n') {
      csmy += csz;
      if(istw != null) {
        istw[istc++] = csmw;
      }
      if(csmw > csmx){
        csmx = csmw;
      }
      csmw = 0;
    } else {
// フォントコードへの変換 エスケープチェック
      if(chkc == '^') {
        // ^C and ^Z skip three characters in total (ix += 2 plus the loop step). ^R skips seven,
        // covering the digit and four characters.
        if(ix + 1 < str.Length){
          chkc = str[ix+1];
          if(chkc == 'C' || chkc == 'Z') {
            mojiCommand = true;
            ix += 2;
            continue;
          } else if(chkc == 'R') {
            mojiCommand = true;
            ix += 6;
            continue;
          }
        }
        // A '^' that starts no command counts as a '^' glyph.
        kx = searchFontCode('^');
      }else if(chkc == '\r' || (kx = searchFontCode(chkc)) < 0){
        // Skipped characters add no width and are not counted.
        mojiError = true;
        continue;
      }

      // Width uses the advance, scaled like drawTextS.
      csmw += tafXad[kx] * fsx/32;
      wsx++;
    }
  }

  // The last line gets the font height rather than the line step.
  csmy += fsy;
  
  // The final line's width goes into the slot after the last newline.
  if(istw != null) {
    istw[istc] = csmw;
  }
  if(csmw > csmx){
    csmx = csmw;
  }
  mesvec2.x = csmx;
  mesvec2.y = csmy;
    
  // drawTextS sizes its quad arrays from this count.
  return wsx;
}

// 長い文字列の文字数を計算する。
public int getLongString(string str){
  // Counts glyphs only, without widths, sizes or setting mojiError.
  int all = str.Length;
  int wsx = 0;
  char chkc;

  mojiCommand = false;
  for(int ix = 0;ix < all;ix++) {
    chkc = str[ix];
    // A '^' is always considered here, even before checking whether the font contains it.
    if(chkc == '\n' || chkc == '\r' || (chkc != '^' && searchFontCode(chkc) < 0)) {
      continue;
    }

// フォントコードへの変換 エスケープチェック
    if(chkc == '^' && ix + 1 < str.Length) {
      // Escape lengths match getSizeString: three characters for ^C and ^Z, seven for ^R.
      chkc = str[ix+1];
      if(chkc == 'C' || chkc == 'Z') {
        ix += 2;
        continue;
      } else if(chkc == 'R') {
        ix += 6;
        continue;
      }
    }
    // Every remaining character counts as one glyph.
    wsx++;
  }
    
  return wsx;
}

// mat,x,y,z,dar,vol,sw,anc,oya,droray,st
public void drawFreeMesh(Material mat, float x, float y, float z, float[] dar, int vol, int sw, int anc,
    GameObject oya, GameObject[] droray, int st) {

  // Slot st is prepared as a free-mesh object, then its material sets the texture size used for
  // the UVs.
  tuneDroid(oya, droray, st, COMPO_FREE);

  freemesh fmes = (freemesh)droray[st].GetComponent(typeof(freemesh));
  droray[st].GetComponent<Renderer>().sharedMaterial = mat;
  fmes.texSize.x = mat.mainTexture.width;
  fmes.texSize.y = mat.mainTexture.height;

  // dar holds one record per quad. vol and sw choose how many records and which ones.
  makeFreeMesh(fmes, dar, vol, sw, anc);
  
// 平面図形の作成
  setObjectPos(droray[st], x, y, z, ((anc & ANC_SLAVE) != 0));
  // Called only after makeFreeMesh has replaced all work arrays.
  fmes.reactionData(31);

// 特殊属性
  if(oya == uicame || (anc & ANC_UI) != 0) {
    // The object goes to the UI layer when it is parented to uicame or ANC_UI is set.
    droray[st].layer = UI_LAYER;
  }

  droray[st].SetActive((anc & ANC_AOFF) == 0);
}
// dar,vol,sw,anc,nob
private void makeFreeMesh(freemesh nob, float[] dar, int vol, int sw, int anc){
  // Vertex order per quad here is 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right, which
  // differs from the text and number meshes.
  float kx = 0, ky = 0;
  float sox, tox;
  int kix, ids, mak, ix, hx = 0;
  int ssbx;
  // Records are 10 floats, or 14 when anc bit 16 adds a second UV rectangle.
  int datpic = (anc & 16) == 0 ? 10 : 14;
   
// 単一指定
  if(vol < 0){
    // A negative vol uses every whole record in dar.
    vol = dar.Length / datpic;
  }
// 全部
  if(sw < 0){
    // A negative sw draws every record. Otherwise sw is a bit mask over record indices.
    hx = vol;
  }else{
//  1 2 3のとき、1,1 2,2 2,3 3,4 3,5 で全体の4 あるビットの数
    ids = sw;
    // Counts the set bits of sw among the first min(vol, 32) records. Example: sw=0b1011 with vol
    // 4 gives 3 quads.
    mak = selMin(vol, 32);
    for(ix = 0;ix < mak;ix++){
      if((ids & 1) != 0){
        hx++;
      }
      if((ids >>= 1) == 0){
        break;
      }
    }
  }
  
  // Fresh arrays are allocated on every call, sized to the selected quad count.
  nob.workTriangles = new int[hx * 6];
  nob.workVertices = new Vector3[hx * 4];
  nob.workUVs = new Vector2[hx * 4];
  nob.workColors = new Color[hx * 4];
  // workUVs2 exists only in 14-float mode and is null otherwise.
  if((anc & 16) == 0){
    nob.workUVs2 = null;
  }else{
    nob.workUVs2 = new Vector2[hx * 4];
  }
 
// 頂点配列 dataは10 linerは頂点座標が２つ分用 2ポリゴンで 
  kix = 0;
  ssbx = 0;
  hx = 0;
  for(ix = 0;ix < vol;ix++) {
    if(sw < 0 || ((sw & (1 << ix)) != 0)) {
      // Triangles are (2,0,3) and (3,0,1) for this vertex order.
      nob.workTriangles[kix] = hx + 2;
      nob.workTriangles[kix+4] = nob.workTriangles[kix+1] = hx;
      nob.workTriangles[kix+3] = nob.workTriangles[kix+2] = hx + 3;
      nob.workTriangles[kix+5] = hx + 1;
      kix += 6;

      // [4],[5] are the top-left texture pixel and [6],[7] the texture width and height. v is
      // flipped to bottom-up.
      kx = dar[ssbx+4];
      ky = dar[ssbx+6];
      nob.workUVs[hx].x = nob.workUVs[hx+2].x = kx/nob.texSize.x;
      nob.workUVs[hx+1].x = nob.workUVs[hx+3].x = (kx + ky)/nob.texSize.x;
      kx = dar[ssbx+5];
      ky = dar[ssbx+7];
      nob.workUVs[hx].y = nob.workUVs[hx+1].y = (nob.texSize.y-kx)/nob.texSize.y;
      nob.workUVs[hx+2].y = nob.workUVs[hx+3].y = (nob.texSize.y-kx-ky)/nob.texSize.y;

      // [0],[1] are the quad centre (y grows downward and is negated) and [8],[9] its width and
      // height.
      kx = dar[ssbx+8];
      ky = dar[ssbx+9];
      tox = dar[ssbx];
      sox = dar[ssbx+1];
      nob.workVertices[hx].x = nob.workVertices[hx+2].x = tox - kx/2;
      nob.workVertices[hx+1].x = nob.workVertices[hx+3].x = tox + kx/2;
      nob.workVertices[hx].y = nob.workVertices[hx+1].y = -sox + ky/2;
      nob.workVertices[hx+2].y = nob.workVertices[hx+3].y = -sox - ky/2;
      // z is [2] along the bottom edge and [2] + [3]*height along the top, so [3] tilts the quad.
      nob.workVertices[hx].z = nob.workVertices[hx+1].z = dar[ssbx+2] + dar[ssbx+3]*ky;
      nob.workVertices[hx+2].z = nob.workVertices[hx+3].z = dar[ssbx+2];

      // [10]..[13] are a second rectangle as x1, y1, x2, y2 pixels, divided by texture size
      // without flipping v.
      if((anc & 16) != 0){
        nob.workUVs2[hx].x = nob.workUVs2[hx+2].x = dar[ssbx+10]/nob.texSize.x;
        nob.workUVs2[hx+1].x = nob.workUVs2[hx+3].x = dar[ssbx+12]/nob.texSize.x;
        nob.workUVs2[hx].y = nob.workUVs2[hx+1].y = dar[ssbx+11]/nob.texSize.y;
        nob.workUVs2[hx+2].y = nob.workUVs2[hx+3].y = dar[ssbx+13]/nob.texSize.y;
      }
      
      nob.workColors[hx] = nob.workColors[hx+1] =
          nob.workColors[hx+2] = nob.workColors[hx+3] = nob.vertexColor;
      hx += 4;
    }

    // The record offset advances for every record, selected or not, so each bit of sw addresses
    // its record by index.
    ssbx += datpic;
  }
}

public void makeFillWindow(int didx, int sep, float x, float y, float z, float w, float h,
    int anc, GameObject oya, GameObject[] droray, int st){
  // Uses the frame descriptors in GameSub.DIALOG_BOX.
  makeFillWindow(GameSub.DIALOG_BOX, didx, sep, x, y, z, w, h, anc, oya, droray, st);
}

// *********************************************************************
// 枠画像を分割し、格子状に並べて枠を作る。
// dara,didx,sep,x,y,z,w,h,anc,oya,droray,st
public void makeFillWindow(int[] dara, int didx, int sep, float x, float y, float z, float w, float h,
    int anc, GameObject oya, GameObject[] droray, int st){
  // Builds a frame whose middle strips are tiled from the frame image rather than stretched. The
  // grid is (nax+2) by (nay+2) cells, each its own quad.
  Varwin nob;
  int kez, mix, kezw, kezh, tux, tvx, osw, osh, dew, deh, ddw, ddh, kix, kex;
  int wag, hag, mdw, mdh, nax, nay, fillw, fillh, pos, rest, kox;
  float wtx, htx, hax, hay, scl;
  float[] darw, darh;
  float[] fcw, fch;

  // Bit 128 centres the mesh on its position, as in drawZoomImage.
  bool rep = ((anc & 128) != 0);
  
// 初期化
  tuneDroid(oya, droray, st, COMPO_VARWIN);
  nob = (Varwin)droray[st].GetComponent(typeof(Varwin));

  // Descriptor word 0: the low 16 bits index matbox. Bits 24..31 and 16..23 give the horizontal
  // and vertical tiling settings.
  kez = dara[didx];
  mix = kez & 0xFFFF;
// サイズの格納
  wtx = matbox[mix].mainTexture.width;
  htx = matbox[mix].mainTexture.height;
  // Half sizes are used for centring.
  hax = w/2;
  hay = h/2;
// 分離数を決定
  if(sep >= 0) {
    // A sep of 0 or more replaces the descriptor's tiling settings. Its bits 8..15 become the
    // horizontal setting and bits 0..7 the vertical. Example: 0x0203 gives 2 and 3.
    kez = sep << 16;
  }
  kezw = (kez >> 24) & 0xFF;
  kezh = (kez >> 16) & 0xFF;
  // Setting bytes of 100 or more mean -1, the cropping mode.
  if(kezw >= 100){
    kezw = -1;
  }
  if(kezh >= 100){
    kezh = -1;
  }
// 枠画像サイズ取得
  kez = dara[didx+1];
  // Word 1: frame image origin in the texture. Word 2: frame image size.
  tux = kez >> 16;
  tvx = kez & 0xFFFF;
  kez = dara[didx+2];
  osw = kez >> 16;
  osh = kez & 0xFFFF;
  kez = dara[didx+3];
  // Word 3: width of the left border and height of the top border.
  dew = kez >> 16;
  deh = kez & 0xFFFF;
// 枠画像内位置取得
  kez = dara[didx+4];
  // Word 4: position inside the frame image where the right and bottom borders start.
  ddw = kez >> 16;
  ddh = kez & 0xFFFF;
// 枠画像分離サイズ取得。
  kix = osw - ddw;
  kex = osh - ddh;
  ddw -= dew;
  ddh -= deh;
  
// 指定枠サイズと分離枠と検査
  wag = kezw < 2 ? ddw : ddw/kezw;
  hag = kezh < 2 ? ddh : ddh/kezh;
  
// 格子個数、枠分飛ばし、枠取得
  mdw = 0;
  mdh = 0;
  nax = 1;
  nay = 1;
  // fillw and fillh are the space between the borders to be covered by tiles.
  fillw = (int)w - dew - kix;
  fillh = (int)h - deh - kex;
  // Setting 0 keeps one stretched middle cell. Negative is mode 2, where the last tile is cropped
  // to what is left. Positive is mode 3, where the last tile is cut in whole steps and any
  // remainder is closed by scaling.
  if(kezw != 0){
    mdw = kezw < 0 ? 2 : 3;
    // The tile count rounds up. Example: w=100, borders 16 and 16, tile 16 give fillw 68 and nax 5
    // (four full tiles plus 4 pixels).
    nax = fillw / ddw + (fillw % ddw > 0 ? 1 : 0);
  }
  if(kezh != 0){
    mdh = kezh < 0 ? 2 : 3;
    nay = fillh / ddh + (fillh % ddh > 0 ? 1 : 0);
  }
// 格子寸法決定テーブル
  darw = new float[nax+2+1];
  fcw = new float[(nax+2)*2];

  // The outer edges are fixed. The tile edges in between are filled below.
  darw[0] = 0;
  darw[1] = dew;
  darw[nax+1] = w - kix;
  darw[nax+2] = w;
  // fcw holds a u start and u end in image pixels for each of the nax+2 columns.
  fcw[0] = 0;
  fcw[1] = dew;
  fcw[nax*2 + 2] = osw - kix;
  fcw[nax*2 + 3] = osw;
  // Untiled: the single middle column maps the image's middle from the left border to the
  // right-border start (fcw[4] when nax is 1).
  if(mdw == 0){
    fcw[2] = fcw[1];
    fcw[3] = fcw[4];
  }else{
    // pos tracks the unscaled left edge of each tile inside the fill area and rest the pixels
    // still uncovered.
    pos = 0;
    rest = fillw;
    for(kez = 0;kez < nax;kez++){
      darw[kez+1] = pos;
      fcw[kez*2 + 2] = dew;
      if(rest >= ddw){
        fcw[kez*2 + 3] = dew + ddw;
        rest -= ddw;
        pos += ddw;
      }else if(mdw == 2){
        // Mode 2: the last tile uses only as much of the image as is left, so it is cropped rather
        // than squeezed.
        fcw[kez*2 + 3] = dew + rest;
        pos += rest;
        rest = 0;
      }else{
// ddw%wag == 0とか、画像の大きさ内であることは念頭に。
        kox = rest / wag;
        if(kox == 0){
          fcw[kez*2 + 3] = dew;
          break;
        }
        kox *= wag;
        fcw[kez*2 + 3] = dew + kox;
        pos += kox;
        rest -= kox;
      }
    }
// 大雑把に調整する。
    if(rest > 0){
      // Leftover pixels are spread by stretching all tile positions. Example: fillw 68, rest 4
      // gives scale 68/64, so a tile end at 64 lands at 68+16 = 84, which equals w minus the right
      // border.
      scl = (float)fillw/(fillw - rest);
      for(kez = 0;kez < nax;kez++){
        darw[kez+1] = darw[kez+1] * scl + dew;
      }
    }else{
      // With no leftover, the edges only need shifting past the left border.
      for(kez = 0;kez < nax;kez++){
        darw[kez+1] += dew;
      }
    }
  }
  // Image pixels become texture u by adding the image origin and dividing by texture width.
  for(kez = 0;kez < fcw.Length;kez++){
    fcw[kez] = (tux + fcw[kez])/wtx;
  }
  
  // Rows are built the same way as columns, from deh, kex, ddh and hag.
  darh = new float[nay+2+1];
  fch = new float[(nay+2)*2];

  darh[0] = 0;
  darh[1] = deh;
  darh[nay+1] = h - kex;
  darh[nay+2] = h;
  fch[0] = 0;
  fch[1] = deh;
  fch[nay*2 + 2] = osh - kex;
  fch[nay*2 + 3] = osh;
  // The untiled middle row maps the image from the top border to the bottom-border start.
  if(mdh == 0){
    fch[2] = deh;
    fch[3] = osh - kex;
  }else{
    pos = 0;
    rest = fillh;
    for(kez = 0;kez < nay;kez++){
      darh[kez+1] = pos;
      fch[kez*2 + 2] = deh;
      if(rest >= ddh){
        fch[kez*2 + 3] = deh + ddh;
        rest -= ddh;
        pos += ddh;
      }else if(mdh == 2){
        fch[kez*2 + 3] = deh + rest;
        pos += rest;
        rest = 0;
      }else{
        kox = rest / hag;
        if(kox == 0){
          fch[kez*2 + 3] = deh;
          break;
        }
        kox *= hag;
        fch[kez*2 + 3] = deh + kox;
        pos += kox;
        rest -= kox;
      }
    }
    if(rest > 0){
      scl = (float)fillh/(fillh - rest);
      for(kez = 0;kez < nay;kez++){
        darh[kez+1] = darh[kez+1] * scl + deh;
      }
    }else{
      for(kez = 0;kez < nay;kez++){
        darh[kez+1] += deh;
      }
    }
  }
  // v is flipped: pixels are counted from the texture's top, offset by the image origin.
  for(kez = 0;kez < fch.Length;kez++){
    fch[kez] = (htx - fch[kez] - tvx)/htx;
  }
  
// 座標合わせ
  if(rep){
    // Centred alignment, as in drawZoomImage.
    if((anc & 1) != 0){
      x -= hax;
    }else if((anc & 2) == 0){
      x += hax;
    }
    if((anc & 4) != 0){
      y -= hay;
    }else if((anc & 8) == 0){
      y += hay;
    }
  }else{
    // Corner alignment: bit 1 right-aligns and bit 2 centres horizontally. Bits 4 and 8 do the
    // same vertically.
    if((anc & 1) != 0){
      x -= w;
    }else if((anc & 2) != 0){
      x -= hax;
    }
    if((anc & 4) != 0){
      y -= h;
    }else if((anc & 8) != 0){
      y -= hay;
    }
  }

// 三角形座標の決定
  didx = (nax+2) * (nay+2);
  // Each cell gets its own four vertices, so adjacent tiles can use different UVs at a shared
  // edge.
  nob.workTriangles = new int[didx * 6];
  nob.workVertices = new Vector3[didx * 4];
  nob.workUVs = new Vector2[didx * 4];
  nob.workColors = new Color[didx * 4];
  // All vertices are white, so the texture colours show unchanged.
  for(kez = 0;kez < nob.workColors.Length;kez++){
    nob.workColors[kez] = Color.white;
  }
  for(kez = 0;kez < didx;kez++){
    nob.workVertices[kez*4].z = nob.workVertices[kez*4+1].z =
        nob.workVertices[kez*4+2].z = nob.workVertices[kez*4+3].z = 0;
  }

  // Cells are numbered row by row from the top-left. Vertex order is 0 top-left, 1 top-right, 2
  // bottom-left, 3 bottom-right.
  for(kezh = 0;kezh < nay+2;kezh++){
    for(kezw = 0;kezw < nax+2;kezw++){
      kez = kezh * (nax+2) + kezw;
      didx = kez * 6;
      kez *= 4;
      // Triangles are (2,0,3) and (3,0,1) for this vertex order.
      nob.workTriangles[didx] = kez + 2;
      nob.workTriangles[didx+4] = nob.workTriangles[didx+1] = kez;
      nob.workTriangles[didx+2] = nob.workTriangles[didx+3] = kez + 3;
      nob.workTriangles[didx+5] = kez + 1;
      nob.workUVs[kez].x = nob.workUVs[kez+2].x = fcw[kezw*2];
      nob.workUVs[kez+1].x = nob.workUVs[kez+3].x = fcw[kezw*2+1];
      nob.workUVs[kez].y = nob.workUVs[kez+1].y = fch[kezh*2];
      nob.workUVs[kez+2].y = nob.workUVs[kez+3].y = fch[kezh*2+1];
        
      // Centred meshes are shifted by half the size. Otherwise the top-left corner is the origin,
      // and y grows downward by negation.
      nob.workVertices[kez].x = nob.workVertices[kez+2].x = rep ? darw[kezw] - hax : darw[kezw];
      nob.workVertices[kez+1].x = nob.workVertices[kez+3].x = rep ? darw[kezw+1] - hax : darw[kezw+1];
      nob.workVertices[kez].y = nob.workVertices[kez+1].y = rep ?  hay - darh[kezh] : -darh[kezh];
      nob.workVertices[kez+2].y = nob.workVertices[kez+3].y = rep ?  hay - darh[kezh+1] : -darh[kezh+1];
    }
  }
  // The object is deactivated while its material, scale and position change, then reactivated at
  // the end unless ANC_AOFF is set.
  droray[st].SetActive(false);
  droray[st].GetComponent<Renderer>().sharedMaterial = matbox[mix];
  // Mirroring works as in drawZoomImage, with w and h as the footprint.
  if((anc & 16) != 0) {
    if((anc & 32) != 0) {
      droray[st].transform.localScale = new Vector3(-1, -1, 1);
      if(! rep) {
        x += w;
        y += h;
      }
    } else {
      droray[st].transform.localScale = new Vector3(-1, 1, 1);
      if(! rep) {
        x += w;
      }
    }
  } else if((anc & 32) != 0) {
    droray[st].transform.localScale = new Vector3(1, -1, 1);
    if(! rep) {
      y += h;
    }
  }
  setObjectPos(droray[st], x, y, z, ((anc & ANC_SLAVE) != 0));
  // Called after all arrays are filled.
  nob.reactionData(15);

  // The object goes to the UI layer when it is parented to uicame or ANC_UI is set.
  if(oya == uicame || (anc & ANC_UI) != 0) {
    droray[st].layer = UI_LAYER;
  }
  droray[st].SetActive((anc & ANC_AOFF) == 0);
}

public void initDialogSystem(){
  // Clears the dialog slots so later short makeShadow and makeFreeWindow calls start filling from
  // slot 0.
  resetDialog();
}

// droDiaを破壊してdroDiaIXだけ0にする。
public void resetDialog(){
  // Removes the objects held in droDia and restarts the slot counter. The array itself is kept.
  killDroid(droDia);
  droDiaIX = 0;
}

// 表示用影点描画
// rgb,al,z,droray,st
public void makeShadow(int rgb, int al, float z, GameObject[] droray, int st){
  // Always parented to uicame as a sprite.
  tuneDroid(uicame, droray, st, COMPO_SPRITE);
  
// 平面描画
  droray[st].GetComponent<Renderer>().sharedMaterial = matbox[MAB_MONO];
  // Reading Renderer.material gives this renderer its own material instance, so the colour does
  // not change the shared matbox[MAB_MONO].
  setMonoColor(droray[st].GetComponent<Renderer>().material, rgb, al);
  // A fixed 640x1412 quad, centred, with full UVs on a unit texture.
  setSpriteTex(droray[st], 640, 1412, 1.0f, 1.0f, 0.0f, 0.0f, 1.0f, 1.0f, true);
// 座標合わせ
  mesvec3.x = 0;
  // Written straight to the world position at the origin, without setObjectPos. This also leaves
  // mesvec3 holding (0, 0, z) for later readers such as makeModel.
  mesvec3.y = 0;
  mesvec3.z = z;
  droray[st].transform.position = mesvec3;

// 特殊属性
  droray[st].layer = UI_LAYER;
  // Always on the UI layer and always active. No anc flags apply here.
  droray[st].SetActive(true);
}

public void makeShadow(int rgb, int al, float z){
  // Takes the next droDia slot. The counter only goes back to 0 through resetDialog.
  makeShadow(rgb, al, z, droDia, droDiaIX++);
}

// 枠を類似パターンで作る。
// type,x,y,z,w,h,anc,oya,droray,st
public void makeFreeWindow(int didx, float x, float y, float z, float w, float h, int anc,
    GameObject oya, GameObject[] droray, int st){
  // Uses the frame descriptors in GameSub.DIALOG_BOX.
  makeFreeWindow(GameSub.DIALOG_BOX, didx, x, y, z, w, h, anc, oya, droray, st);
}

// 枠画像を9分割して枠を作る。droray,st
public void makeFreeWindow(int[] dara, int didx, float x, float y, float z, float w, float h, int anc,
    GameObject oya, GameObject[] droray, int st){
  // Nine-slice frame: a 4x4 vertex grid where the corners keep their pixel size and the edges and
  // middle stretch.
  Varwin nob;
  int kix8, mix;
  float kimmw, kimmh;
  float tux, tvx, wtx, htx, osw, osh;
  float kezw1, kezw2, kezh1, kezh2;
  float sxw, syh;
  // Bit 128 centres the mesh on its position.
  bool rep = ((anc & 128) != 0);
  bool fw1 = false;
  bool fh1 = false;
  
// 初期化
  tuneDroid(oya, droray, st, COMPO_VARWIN);
  nob = (Varwin)droray[st].GetComponent(typeof(Varwin));

  // The descriptor layout is the same as in makeFillWindow. The low 16 bits of word 0 index
  // matbox.
  kix8 = dara[didx];
  mix = kix8 & 0xFFFF;
// サイズの格納
  wtx = matbox[mix].mainTexture.width;
  // kimmw and kimmh are half sizes, used for centring.
  htx = matbox[mix].mainTexture.height;
  kimmw = w/2;
  kimmh = h/2;
// 枠画像サイズ取得
  kix8 = dara[didx+1];
  // Word 1 is the image origin, word 2 the image size, word 3 the left border width and top border
  // height.
  tux = kix8 >> 16;
  tvx = kix8 & 0xFFFF;
  kix8 = dara[didx+2];
  osw = kix8 >> 16;
  osh = kix8 & 0xFFFF;
  kix8 = dara[didx+3];
  kezw1 = kix8 >> 16;
  kezh1 = kix8 & 0xFFFF;
// 枠画像内位置取得
  kix8 = dara[didx+4];
  // Word 4 is where the right and bottom borders start inside the image.
  sxw = kix8 >> 16;
  syh = kix8 & 0xFFFF;
// 枠画像分離サイズ取得。
  kezw2 = osw - sxw;
  // kezw2 and kezh2 are the right border width and bottom border height.
  kezh2 = osh - syh;
  
//判定
  if((anc & 64) == 0){
    // By default the borders shrink when the whole frame image is larger than the requested size.
    fw1 = osw > w;
    fh1 = osh > h;
  }else{
    // With bit 64 they shrink only when the two borders alone fill the size, and then they share
    // it exactly. Example: borders 16 and 16 with w=24 give 12 and 12 and an empty middle. Without
    // bit 64 and an image width of 48, they give 8, 8 and a middle of 8.
    fw1 = kezw1 + kezw2 >= w;
    fh1 = kezh1 + kezh2 >= h;
  }

// 座標合わせ
  if(rep){
    // Centred alignment, as in drawZoomImage.
    if((anc & 1) != 0){
      x -= kimmw;
    }else if((anc & 2) == 0){
      x += kimmw;
    }
    if((anc & 4) != 0){
      y -= kimmh;
    }else if((anc & 8) == 0){
      y += kimmh;
    }
  }else{
    // Corner alignment: bit 1 right-aligns and bit 2 centres horizontally. Bits 4 and 8 do the
    // same vertically.
    if((anc & 1) != 0){
      x -= w;
    }else if((anc & 2) != 0){
      x -= kimmw;
    }
    if((anc & 4) != 0){
      y -= h;
    }else if((anc & 8) != 0){
      y -= kimmh;
    }
  }

// 頂点の格納
  nob.workVertices = new Vector3[16];
  // Vertex index is row*4 + column, matching MF_TRIANGLES_F and MF_TRIANGLES_E. Every vertex is
  // white.
  nob.workUVs = new Vector2[16];
  nob.workColors = new Color[16];
  for(kix8 = 0;kix8 < 16;kix8++){
    nob.workColors[kix8] = Color.white;
  }
  for(kix8 = 0;kix8 < 4;kix8++){
    nob.workVertices[kix8*4].z = nob.workVertices[kix8*4+1].z =
        nob.workVertices[kix8*4+2].z = nob.workVertices[kix8*4+3].z = 0;
  }
  
  // Column 0 is the left edge, 3 the right edge, and 1 and 2 the inner border lines.
  nob.workVertices[0].x = nob.workVertices[4].x = nob.workVertices[8].x =
      nob.workVertices[12].x = rep ? -kimmw : 0;
  // Unscaled, the left border keeps its pixel width. Scaled, it is multiplied by w over the image
  // width, or by w over both borders with bit 64.
  nob.workVertices[1].x = nob.workVertices[5].x = nob.workVertices[9].x =
      nob.workVertices[13].x =
          fw1 ? (anc & 64) == 0 ?
              (rep ? kezw1 * w/osw - kimmw : kezw1 * w/osw)
            : (rep ? kezw1 * w/(kezw1+kezw2) - kimmw : kezw1 * w/(kezw1+kezw2))
           : (rep ? kezw1 - kimmw : kezw1);
  nob.workVertices[2].x = nob.workVertices[6].x = 
  nob.workVertices[10].x = nob.workVertices[14].x =
          fw1 ? (anc & 64) == 0 ?
              (rep ? kimmw - kezw2 * w/osw : w - kezw2 * w/osw)
            : (rep ? kimmw - kezw2 * w/(kezw1+kezw2) : w - kezw2 * w/(kezw1+kezw2))
           : (rep ? kimmw - kezw2 : w - kezw2);
  nob.workVertices[3].x = nob.workVertices[7].x =
  nob.workVertices[11].x = nob.workVertices[15].x = rep ? kimmw : w;

  // Row 0 is the top edge (0, or +h/2 when centred), and rows grow downward as negative y.
  nob.workVertices[0].y = nob.workVertices[1].y =
  nob.workVertices[2].y = nob.workVertices[3].y = rep ? kimmh : 0;
  // Row 1 is the bottom of the top border, scaled like the columns.
  nob.workVertices[4].y = nob.workVertices[5].y =
  nob.workVertices[6].y = nob.workVertices[7].y =
          fh1 ? (anc & 64) == 0 ?
              (rep ? kimmh - kezh1 * h/osh : -kezh1 * h/osh)
            : (rep ? kimmh - kezh1 * h/(kezh1+kezh2) : -kezh1 * h/(kezh1+kezh2))
           : (rep ? kimmh - kezh1 : -kezh1);
  // Row 2 is the top of the bottom border, kezh2 above the bottom edge.
  nob.workVertices[8].y = nob.workVertices[9].y =
  nob.workVertices[10].y = nob.workVertices[11].y =
          fh1 ? (anc & 64) == 0 ?
              (rep ? kezh2 * h/osh - kimmh : kezh2 * h/osh - h)
            : (rep ? kezh2 * h/(kezh1+kezh2) - kimmh : kezh2 * h/(kezh1+kezh2) - h)
           : (rep ? kezh2 - kimmh : kezh2 - h);
  nob.workVertices[12].y = nob.workVertices[13].y =
  nob.workVertices[14].y = nob.workVertices[15].y = rep ? -kimmh : -h;
  
  // UV columns are the image's left edge, the left border line, the right border start, and the
  // right edge.
  nob.workUVs[0].x = nob.workUVs[4].x = nob.workUVs[8].x = nob.workUVs[12].x = tux/wtx;
  nob.workUVs[1].x = nob.workUVs[5].x = nob.workUVs[9].x = nob.workUVs[13].x = (tux + kezw1)/wtx;
  nob.workUVs[2].x = nob.workUVs[6].x = nob.workUVs[10].x = nob.workUVs[14].x = (tux + sxw)/wtx;
  nob.workUVs[3].x = nob.workUVs[7].x = nob.workUVs[11].x = nob.workUVs[15].x = (tux + osw)/wtx;

  // UV rows are flipped from top-down image pixels.
  nob.workUVs[0].y = nob.workUVs[1].y = nob.workUVs[2].y = nob.workUVs[3].y = (htx - tvx)/htx;
  nob.workUVs[4].y = nob.workUVs[5].y = nob.workUVs[6].y = nob.workUVs[7].y = (htx - tvx - kezh1)/htx;
  nob.workUVs[8].y = nob.workUVs[9].y = nob.workUVs[10].y = nob.workUVs[11].y = (htx - tvx - syh)/htx;
  nob.workUVs[12].y = nob.workUVs[13].y = nob.workUVs[14].y = nob.workUVs[15].y = (htx - tvx - osh)/htx;

// 三角形座標の決定
  if((anc & 256) == 0){
    // The triangle arrays are assigned without copying, so they are shared by every window built
    // here.
    nob.workTriangles = MF_TRIANGLES_F;
  }else{
    // Bit 256 leaves the centre cell out, which gives a hollow frame.
    nob.workTriangles = MF_TRIANGLES_E;
  }
  // The object is deactivated while its material, scale and position change. Mirroring then works
  // as in drawZoomImage.
  droray[st].SetActive(false);
  droray[st].GetComponent<Renderer>().sharedMaterial = matbox[mix];
  if((anc & 16) != 0) {
    if((anc & 32) != 0) {
      droray[st].transform.localScale = new Vector3(-1, -1, 1);
      if(! rep) {
        x += w;
        y += h;
      }
    } else {
      droray[st].transform.localScale = new Vector3(-1, 1, 1);
      if(! rep) {
        x += w;
      }
    }
  } else if((anc & 32) != 0) {
    droray[st].transform.localScale = new Vector3(1, -1, 1);
    if(! rep) {
      y += h;
    }
  }
  setObjectPos(droray[st], x, y, z, ((anc & ANC_SLAVE) != 0));
  // Called after all arrays are filled.
  nob.reactionData(15);

  if(oya == uicame || (anc & ANC_UI) != 0) {
    droray[st].layer = UI_LAYER;
  }
  droray[st].SetActive((anc & ANC_AOFF) == 0);
}

// 上記の簡易型 サイズは採用条件にあったものになる（ちょっと見栄えが。。）
public void makeFreeWindow(int type, float x, float y, float z, float w, float h, int anc,
    GameObject[] droray, int st){ 
// Parented to uicame.
makeFreeWindow(type, x, y, z, w, h, anc, uicame, droray, st); }

public void makeFreeWindow(int type, float x, float y, float z, float w, float h){
// Uses anc 0 and takes the next droDia slot, to be cleared by resetDialog.
makeFreeWindow(type, x, y, z, w, h, 0, uicame, droDia, droDiaIX++); }

// texmap up 色の大きさ what 旧アルファ値with 色修正
public void writeColorArray(int dx, int dy, int sx, int sy, int w, int h, int mod,
    int anc, Color[] dcol, int dcw, Color[] scol, int scw){
  // Copies a w-by-h block of scol (row width scw) at (sx, sy) into dcol (row width dcw) at (dx,
  // dy), blending by mod. Both arrays are indexed row * width + column, and no bounds are checked
  // here.
  float kx = mod/100.0f, ax;
  int hx, ix;
  // dzof is the source index. ssof skips from the end of one source row to the start of the next.
  int dzof = sy * scw + sx;
  // dmfx is the first destination index, dmfy the step per source pixel, and dmday the correction
  // at the end of each source row. Bit 16 mirrors horizontally, bit 32 vertically, and bit 64
  // turns the block so each source row runs along a destination column.
  int ssof = scw - w;
  int dmfx, dmfy, dmday;

  // Turned: the footprint is h wide and w tall. The mirror bits choose which corner row 0 starts
  // at and whether it runs up or down.
  if((anc & 64) != 0){
    if((anc & 16) != 0){
      if((anc & 32) == 0){
        dmfx = dy * dcw + dx;
        dmfy = dcw;
        dmday = -dcw * w+1;
      }else{
        dmfx = (dy + w - 1) * dcw + dx + h - 1;
        dmfy = -dcw;
        dmday = dcw * w-1;
      }
    }else if((anc & 32) == 0){
      // Bit 64 alone: source row i fills destination column dx+i from bottom to top. After w steps
      // of -dcw, adding dcw*w+1 reaches the next column's bottom.
      dmfx = (dy + w - 1) * dcw + dx;
      dmfy = -dcw;
      dmday = dcw * w+1;
    }else{
      dmfx = dy * dcw + dx + h - 1;
      dmfy = dcw;
      dmday = -dcw * w-1;
    }
  }else if((anc & 32) != 0){
    // Bit 32: rows are written from the bottom destination row upward.
    if((anc & 16) != 0){
      dmfx = (dy + h - 1) * dcw + dx + w - 1;
      dmfy = -1;
      dmday = w - dcw;
    }else{
      dmfx = (dy + h - 1) * dcw + dx;
      dmfy = 1;
      dmday = -dcw - w;
    }
  }else if((anc & 16) != 0){
    // Bit 16: each row is written right to left. dcw + w goes from one before the row's start back
    // to the next row's right end.
    dmfx = dy * dcw + dx + w - 1;
    dmfy = -1;
    dmday = dcw + w;
  }else{
    // Plain copy: the next row starts dcw - w after the end of the last one.
    dmfx = dy * dcw + dx;
    dmfy = 1;
    dmday = dcw - w;
  }

  // Every mode except 0 skips source pixels with zero alpha, and modes other than 0 and -1 change
  // only r, g and b. 201..300 moves toward the source by (mod-200)/100 without clamping. Example:
  // 250 with dst 0.2 and src 0.6 gives 0.4.
  if(mod > 200){
    kx -= 2;
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        if(scol[dzof].a > 0){
          ax = (scol[dzof].r - dcol[dmfx].r)*kx + dcol[dmfx].r;
          dcol[dmfx].r = ax;
          ax = (scol[dzof].g - dcol[dmfx].g)*kx + dcol[dmfx].g;
          dcol[dmfx].g = ax;
          ax = (scol[dzof++].b - dcol[dmfx].b)*kx + dcol[dmfx].b;
          dcol[dmfx].b = ax;
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else if(mod > 100){
    // 101..200 multiplies toward the source by k = (mod-100)/100. Example: 150 with dst 0.8 and
    // src 0.5 gives 0.8*(1-0.5*0.5) = 0.6, and k 1 is a plain multiply.
    kx -= 1;
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        if(scol[dzof].a > 0){
          dcol[dmfx].r = dcol[dmfx].r*(1-(1-scol[dzof].r)*kx);
          dcol[dmfx].g = dcol[dmfx].g*(1-(1-scol[dzof].g)*kx);
          dcol[dmfx].b = dcol[dmfx].b*(1-(1-scol[dzof++].b)*kx);
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else if(mod > 0){
    // 1..100 mixes by mod/100, capped at 1.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        if(scol[dzof].a > 0){
          ax = dcol[dmfx].r*(1-kx) + scol[dzof].r*kx;
          dcol[dmfx].r = ax > 1 ? 1 : ax;
          ax = dcol[dmfx].g*(1-kx) + scol[dzof].g*kx;
          dcol[dmfx].g = ax > 1 ? 1 : ax;
          ax = dcol[dmfx].b*(1-kx) + scol[dzof++].b*kx;
          dcol[dmfx].b = ax > 1 ? 1 : ax;
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else if(mod == 0){
    // Copies every pixel as is, alpha included, even fully transparent ones.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        dcol[dmfx] = scol[dzof++];
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else if(mod == -1){
    // Copies whole pixels, alpha included, but only where the source alpha is above 0.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        if(scol[dzof].a > 0){
          dcol[dmfx] = scol[dzof++];
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else if(mod == -2){
    // Adds the source to the destination, capped at 1.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        if(scol[dzof].a > 0){
          ax = dcol[dmfx].r + scol[dzof].r;
          dcol[dmfx].r = ax > 1 ? 1 : ax;
          ax = dcol[dmfx].g + scol[dzof].g;
          dcol[dmfx].g = ax > 1 ? 1 : ax;
          ax = dcol[dmfx].b + scol[dzof++].b;
          dcol[dmfx].b = ax > 1 ? 1 : ax;
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else if(mod == -3){
    // Averages source and destination.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        if(scol[dzof].a > 0){
          dcol[dmfx].r = (dcol[dmfx].r + scol[dzof].r)/2;
          dcol[dmfx].g = (dcol[dmfx].g + scol[dzof].g)/2;
          dcol[dmfx].b = (dcol[dmfx].b + scol[dzof++].b)/2;
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else if(mod == -4){
    // Computes 1 - (1-d)(1-s)*10, floored at 0, with exactly 1 stored as 0.99.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        if(scol[dzof].a > 0){
          ax = 1-(1-dcol[dmfx].r)*(1-scol[dzof].r)*10;
          dcol[dmfx].r = ax < 0 ? 0 : ax == 1 ? 0.99f : ax;
          ax = 1-(1-dcol[dmfx].g)*(1-scol[dzof].g)*10;
          dcol[dmfx].g = ax < 0 ? 0 : ax == 1 ? 0.99f : ax;
          ax = 1-(1-dcol[dmfx].b)*(1-scol[dzof++].b)*10;
          dcol[dmfx].b = ax < 0 ? 0 : ax == 1 ? 0.99f : ax;
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else if(mod == -5){
    // Screen blend: 1-(1-d)(1-s), with results above 0.99 snapped to 1.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        if(scol[dzof].a > 0){
          ax = 1-(1-dcol[dmfx].r)*(1-scol[dzof].r);
          dcol[dmfx].r = ax > 0.99f ? 1 : ax;
          ax = 1-(1-dcol[dmfx].g)*(1-scol[dzof].g);
          dcol[dmfx].g = ax > 0.99f ? 1 : ax;
          ax = 1-(1-dcol[dmfx].b)*(1-scol[dzof++].b);
          dcol[dmfx].b = ax > 0.99f ? 1 : ax;
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else if(mod == -6){
    // Mixes by the source pixel's own alpha, capped at 1.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        kx = scol[dzof].a;
        if(kx > 0){
          ax = dcol[dmfx].r*(1-kx) + scol[dzof].r*kx;
          dcol[dmfx].r = ax > 1 ? 1 : ax;
          ax = dcol[dmfx].g*(1-kx) + scol[dzof].g*kx;
          dcol[dmfx].g = ax > 1 ? 1 : ax;
          ax = dcol[dmfx].b*(1-kx) + scol[dzof++].b*kx;
          dcol[dmfx].b = ax > 1 ? 1 : ax;
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }else{
    // Any other mod is a multiply weighted by the source pixel's alpha.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        kx = scol[dzof].a;
        if(kx > 0){
          dcol[dmfx].r = dcol[dmfx].r*(1-(1-scol[dzof].r)*kx);
          dcol[dmfx].g = dcol[dmfx].g*(1-(1-scol[dzof].g)*kx);
          dcol[dmfx].b = dcol[dmfx].b*(1-(1-scol[dzof++].b)*kx);
        }else{
          dzof++;
        }
        dmfx += dmfy;
      }
      dmfx += dmday;
      dzof += ssof;
    }
  }
}

// fill
public void fillColorArray(int dx, int dy, int w, int h, int mod,
    Color[] dcol, int dcw, Color scol){
  // Same blend modes as writeColorArray, but with one colour, no orientation, and no skipping by
  // alpha.
  float kx = mod/100.0f, ax;
  int hx, ix;
  // Only dzof walks the destination. ssof moves it to the next row of the w-by-h rectangle.
  int dzof = dy * dcw + dx;
  int ssof = dcw - w;

  // Example: 250 moves each channel halfway toward scol, without clamping.
  if(mod > 200){
    kx -= 2;
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        dcol[dzof].r = (scol.r - dcol[dzof].r)*kx + dcol[dzof].r;
        dcol[dzof].g = (scol.g - dcol[dzof].g)*kx + dcol[dzof].g;
        dcol[dzof].b = (scol.b - dcol[dzof].b)*kx + dcol[dzof].b;
        dzof++;
      }
      dzof += ssof;
    }
  }else if(mod > 100){
    kx -= 1;
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        dcol[dzof].r = dcol[dzof].r*(1-(1-scol.r)*kx);
        dcol[dzof].g = dcol[dzof].g*(1-(1-scol.g)*kx);
        dcol[dzof].b = dcol[dzof].b*(1-(1-scol.b)*kx);
        dzof++;
      }
      dzof += ssof;
    }
  }else if(mod > 0){
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        ax = dcol[dzof].r*(1-kx) + scol.r*kx;
        dcol[dzof].r = ax > 1 ? 1 : ax;
        ax = dcol[dzof].g*(1-kx) + scol.g*kx;
        dcol[dzof].g = ax > 1 ? 1 : ax;
        ax = dcol[dzof].b*(1-kx) + scol.b*kx;
        dcol[dzof++].b = ax > 1 ? 1 : ax;
      }
      dzof += ssof;
    }
  }else if(mod == 0){
    // Fills whole pixels, alpha included.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        dcol[dzof++] = scol;
      }
      dzof += ssof;
    }
  }else if(mod == -2){
    // Only 0, -2, -3, -4 and -5 have their own cases among values of 0 or below. Any other such
    // mod, including -1 and -6, falls through to the alpha mix at the end.
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        ax = dcol[dzof].r + scol.r;
        dcol[dzof].r = ax > 1 ? 1 : ax;
        ax = dcol[dzof].g + scol.g;
        dcol[dzof].g = ax > 1 ? 1 : ax;
        ax = dcol[dzof].b + scol.b;
        dcol[dzof++].b = ax > 1 ? 1 : ax;
      }
      dzof += ssof;
    }
  }else if(mod == -3){
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        dcol[dzof].r = (dcol[dzof].r + scol.r)/2;
        dcol[dzof].g = (dcol[dzof].g + scol.g)/2;
        dcol[dzof].b = (dcol[dzof].b + scol.b)/2;
        dzof++;
      }
      dzof += ssof;
    }
  }else if(mod == -4){
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        ax = 1-(1-dcol[dzof].r)*(1-scol.r)*10;
        dcol[dzof].r = ax < 0 ? 0 : ax == 1 ? 0.99f : ax;
        ax = 1-(1-dcol[dzof].g)*(1-scol.g)*10;
        dcol[dzof].g = ax < 0 ? 0 : ax == 1 ? 0.99f : ax;
        ax = 1-(1-dcol[dzof].b)*(1-scol.b)*10;
        dcol[dzof++].b = ax < 0 ? 0 : ax == 1 ? 0.99f : ax;
      }
      dzof += ssof;
    }
  }else if(mod == -5){
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        ax = 1-(1-dcol[dzof].r)*(1-scol.r);
        dcol[dzof].r = ax > 0.99f ? 1 : ax;
        ax = 1-(1-dcol[dzof].g)*(1-scol.g);
        dcol[dzof].g = ax > 0.99f ? 1 : ax;
        ax = 1-(1-dcol[dzof].b)*(1-scol.b);
        dcol[dzof++].b = ax > 0.99f ? 1 : ax;
      }
      dzof += ssof;
    }
  }else{
    // Mixes by scol's alpha. This differs from writeColorArray's last case, which multiplies.
    kx = scol.a;
    hx = 0;
    for(hx = 0;hx < h;hx++){
      for(ix = 0;ix < w;ix++){
        ax = dcol[dzof].r*(1-kx) + scol.r*kx;
        dcol[dzof].r = ax > 1 ? 1 : ax;
        ax = dcol[dzof].g*(1-kx) + scol.g*kx;
        dcol[dzof].g = ax > 1 ? 1 : ax;
        ax = dcol[dzof].b*(1-kx) + scol.b*kx;
        dcol[dzof++].b = ax > 1 ? 1 : ax;
      }
      dzof += ssof;
    }
  }
}

// 原点コントロールとチェックを加えた。dcw,dch scw,sch
public void texomColor(int dx, int dy, int sx, int sy, int w, int h, int mod,
    int anc, int cx, int cy, int cw, int ch,
    Color[] dcol, int dcw, int dch, Color[] scol, int scw, int sch){
  // Bit 1 right-aligns and bit 2 centres. When turned by bit 64, the horizontal footprint is h.
  if((anc & 1) != 0){
    if((anc & 64) != 0){
      dx -= h;
    }else{
      dx -= w;
    }
  }else if((anc & 2) != 0){
    if((anc & 64) != 0){
      dx -= h/2;
    }else{
      dx -= w/2;
    }
  }
  // Bit 8 centres vertically and is checked before bit 4, which bottom-aligns. When turned, the
  // vertical footprint is w.
  if((anc & 8) != 0){
    if((anc & 64) != 0){
      dy -= w/2;
    }else{
      dy -= h/2;
    }
  }else if((anc & 4) != 0){
    if((anc & 64) != 0){
      dy -= w;
    }else{
      dy -= h;
    }
  }
// 標準座標のとき
  if((anc & 16384) != 0){
    // Bit 16384 takes y coordinates from the bottom. Destination, clip and source y are converted
    // to top-down rows before clipping.
    dy = dch - dy - h;
    cy = dch - cy - ch;
    sy = sch - sy - h;
  }
  // Nothing is drawn when the block starts past the clip rectangle's right or bottom edge.
  if(dx >= cx + cw || dy >= cy + ch){
    return;
  }
// チェック
  if((anc & 64) != 0){
    // Turned: trimming destination columns removes source rows, and trimming destination rows
    // removes source columns. The size and source start are adjusted to match.
    if(dx < cx){
      if(dx + h <= cx){
        return;
      }
      // Bit 32 decides whether the left destination columns come from the first source rows, and
      // so whether trimming them moves sy.
      if((anc & 32) == 0){
        sy += cx - dx;
      }
      h -= cx - dx;
      dx = cx;
    }
    // Trimming the right side moves sy only when those columns hold the first source rows.
    if(dx + h > cx + cw){
      if((anc & 32) != 0){
        sy += dx + h - cx - cw;
      }
      h -= dx + h - cx - cw;
    }
    // Whether the top destination rows hold the first source columns depends on bits 16 and 32
    // together, so sx moves only in those cases.
    if(dy < cy){
      if(dy + w <= cy){
        return;
      }
      if((anc & 48) == 16 || (anc & 48) == 32){
        sx += cy - dy;
      }
      w -= cy - dy;
      dy = cy;
    }
    if(dy + w > cy + ch){
      if((anc & 48) == 0 || (anc & 48) == 48){
        sx += dy + w - cy - ch;
      }
      w -= dy + w - cy - ch;
    }
  }else{
    // Unturned: a trimmed left edge advances sx unless the block is mirrored. Mirrored, the left
    // pixels are the source's last ones, so only w shrinks. Example: dx=-5, clip x 0, w=20 gives
    // dx 0, w 15, and sx+5.
    if(dx < cx){
      if(dx + w <= cx){
        return;
      }
      // A trimmed left edge advances sx only when bit 16 (horizontal mirror) is clear.
      if((anc & 16) == 0){
        sx += cx - dx;
      }
      w -= cx - dx;
      dx = cx;
    }
    if(dx + w > cx + cw){
      // Trimming the right side of a mirrored block removes the source's first pixels, so sx
      // advances.
      if((anc & 16) != 0){
        sx += dx + w - cx - cw;
      }
      w -= dx + w - cx - cw;
    }
    if(dy < cy){
      if(dy + h <= cy){
        return;
      }
      if((anc & 32) == 0){
        sy += cy - dy;
      }
      h -= cy - dy;
      dy = cy;
    }
    if(dy + h > cy + ch){
      if((anc & 32) != 0){
        sy += dy + h - cy - ch;
      }
      h -= dy + h - cy - ch;
    }
  }
  // w, h and the source start now cover only the visible part.
  writeColorArray(dx, dy, sx, sy, w, h, mod, anc, dcol, dcw, scol, scw);
}

// 更にチェックなしのオーバーロード
public void texomColor(int dx, int dy, int sx, int sy, int w, int h, int mod, int anc,
    Color[] dcol, int dcw, int dch, Color[] scol, int scw, int sch){
  // The clip rectangle is the whole destination.
  texomColor(dx, dy, sx, sy, w, h, mod, anc, 0, 0, dcw, dch, dcol, dcw, dch, scol, scw, sch);
}

public void texomFill(int dx, int dy, int w, int h, int mod, int anc, int cx, int cy, int cw, int ch,
    Color[] dcol, int dcw, int dch, Color scol){
  // Anchoring and clipping work as in texomColor, without any source offsets to adjust.
  if((anc & 1) != 0){
    if((anc & 64) != 0){
      dx -= h;
    }else{
      dx -= w;
    }
  }else if((anc & 2) != 0){
    if((anc & 64) != 0){
      dx -= h/2;
    }else{
      dx -= w/2;
    }
  }
  if((anc & 8) != 0){
    if((anc & 64) != 0){
      dy -= w/2;
    }else{
      dy -= h/2;
    }
  }else if((anc & 4) != 0){
    if((anc & 64) != 0){
      dy -= w;
    }else{
      dy -= h;
    }
  }
// 標準座標のとき
  if((anc & 16384) != 0){
    // Converts bottom-based y to rows, as in texomColor.
    dy = dch - dy - h;
    cy = dch - cy - ch;
  }
  if(dx >= cx + cw || dy >= cy + ch){
    return;
  }
  
// チェック
  if((anc & 64) != 0){
    // Turned: the horizontal extent is h and the vertical extent is w.
    if(dx < cx){
      if(dx + h <= cx){
        return;
      }
      h -= cx - dx;
      dx = cx;
    }
    if(dx + h > cx + cw){
      h -= dx + h - cx - cw;
    }
    if(dy < cy){
      if(dy + w <= cy){
        return;
      }
      w -= cy - dy;
      dy = cy;
    }
    if(dy + w > cy + ch){
      w -= dy + w - cy - ch;
    }
    // fillColorArray has no orientation, so the turned extents are swapped into plain width and
    // height.
    int wrt = w;
    w = h;
    h = wrt;
  }else{
    if(dx < cx){
      if(dx + w <= cx){
        return;
      }
      w -= cx - dx;
      dx = cx;
    }
    if(dx + w > cx + cw){
      w -= dx + w - cx - cw;
    }
    if(dy < cy){
      if(dy + h <= cy){
        return;
      }
      h -= cy - dy;
      dy = cy;
    }
    if(dy + h > cy + ch){
      h -= dy + h - cy - ch;
    }
  }
  // Fills the clipped rectangle with the chosen mode.
  fillColorArray(dx, dy, w, h, mod, dcol, dcw, scol);
}

public void texomFill(int dx, int dy, int w, int h, int mod, int anc,
    Color[] dcol, int dcw, int dch, Color scol){
  // The clip rectangle is the whole destination.
  texomFill(dx, dy, w, h, mod, anc, 0, 0, dcw, dch, dcol, dcw, dch, scol);
}

// 3次元空間用のオブジェクトを加えた。
// name,x,y,z,anc,oya,droray,st
public void makeGameObject(string name,
    float x, float y, float z, int anc,
    GameObject oya, GameObject[] droray, int st){
  // Any object already referenced in this slot is replaced in the array without being destroyed.
  droray[st] = new GameObject(name);
  // oya is used without a null check, so a parent is required.
  droray[st].transform.parent = oya.transform;

  // The ANC_SLAVE bit is passed to setObjectPos as its last argument.
  setObjectPos(droray[st], x, y, z, ((anc & ANC_SLAVE) != 0));
}

// droray,st,name,oya,x,y,z,anc,sz,qa
public void makeDirectGOB(GameObject[] droray, int st, string name,
    GameObject oya, float x, float y, float z, int anc, float sz, Quaternion qa){
  // Arguments are reordered for makeModel.
  makeModel(name, x, y, z, anc, oya, droray, st, sz, qa);
}

public void makeDirectGOB(GameObject[] droray, int st, string name,
    GameObject oya, float x, float y, float z, float sz, Quaternion qa){
  // Same as the overload above, with anc 0.
  makeModel(name, x, y, z, 0, oya, droray, st, sz, qa);
}

// 名称指定で３次元モデルを読み込む
public void makeModel(string name, float x, float y, float z, int anc,
    GameObject oya, GameObject[] droray, int st, float sz, Quaternion qa){
  GameObject obj;
  // The name "ase" uses coutPrefab. Any other name is loaded as a GameObject from Resources.
  obj = name == "ase" ? coutPrefab : Resources.Load(name, typeof(GameObject)) as GameObject;
  // When droray is null, the instance is stored in an array local to this call, so the caller gets
  // no reference to it.
  if(droray == null) {
    droray = new GameObject[1];
    st = 0;
  }
  droray[st] = Instantiate(obj);

  // With sz 0, the scale is whatever mesvec3 last held. This shared field is also written
  // elsewhere in this class, for example by makeShadow.
  if(sz != 0){
    mesvec3.x = mesvec3.y = mesvec3.z = sz;
  }
  // Without ANC_SLAVE, scale and rotation are set before parenting, and Unity's parent assignment
  // keeps world scale and rotation. With ANC_SLAVE, they are set after parenting as local values.
  if((anc & ANC_SLAVE) == 0){
    droray[st].transform.localScale = mesvec3;
  }

  if(oya != null){
    droray[st].transform.parent = oya.transform;
  }
  if((anc & ANC_SLAVE) != 0){
    droray[st].transform.localScale = mesvec3;
  }

  if((anc & ANC_SLAVE) == 0){
    droray[st].transform.rotation = qa;
  }else{
    droray[st].transform.localRotation = qa;
  }
// ターゲット指定
  setObjectPos(droray[st], x, y, z, ((anc & ANC_SLAVE) != 0));
  // Moves the whole hierarchy to the UI layer, not just the root.
  if(oya == uicame || (anc & ANC_UI) != 0) {
    setLayerChild(droray[st], UI_LAYER);
  }
}

public void setLayerChild(GameObject oya, int lay){
  int ix, vol;
  // Depth-first: the node first, then each child's subtree.
  oya.layer = lay;
  if((vol = oya.transform.childCount) == 0){
    return;
  }
  for(ix = 0;ix < vol;ix++){
    setLayerChild(oya.transform.GetChild(ix).gameObject, lay);
  }
}

public void setQueueChild(GameObject oya, int que){
  int ix, vol;
  // Reading Renderer.material gives each renderer its own material instance, so the queue change
  // does not touch the shared material.
  if((oya.GetComponent<Renderer>() != null) && (oya.GetComponent<Renderer>().material != null)){
    oya.GetComponent<Renderer>().material.renderQueue = que;
  }
  if((vol = oya.transform.childCount) == 0){
    return;
  }
  for(ix = 0;ix < vol;ix++){
    setQueueChild(oya.transform.GetChild(ix).gameObject, que);
  }
}


// aoni,sw
// 時間を止めるだけだよ。。２つ
public void torAnime(GameObject aoni, bool sw){
  // A null object is ignored. A non-null one must carry an Animator.
  if(aoni == null) {
    return;
  }
  Animator gc = (Animator)aoni.GetComponent("Animator");
  // Turns the Animator on or off, which pauses or resumes it.
  gc.enabled = sw;
}

public void goAnime(GameObject aoni, bool sw, string name){
  if(aoni == null) {
    return;
  }
  Animator gc = (Animator)aoni.GetComponent("Animator");
  // Sets the named bool parameter on the Animator.
  gc.SetBool(name, sw);
}

public void offAnime(GameObject aoni){
  if(aoni == null) {
    return;
  }
  Animator gc = (Animator)aoni.GetComponent("Animator");
  // Disabled first so it stops at once, then the component is removed.
  gc.enabled = false;
  Destroy(gc);
}

// texray,st,name
public void loadPNG(Texture2D[] texray, int st, string name){
  // FileMode.Open throws if the file is missing. The path is used as given.
  FileStream fileread = new FileStream(name, FileMode.Open);
  BinaryReader bin = new BinaryReader(fileread);
  // The whole file is read at once. Closing the reader also closes the stream.
  byte[] readBinary = bin.ReadBytes((int)bin.BaseStream.Length);
  bin.Close();

  // LoadImage resizes the 0x0 texture to the decoded image.
  texray[st] = new Texture2D(0,0);
  texray[st].LoadImage(readBinary);
}

// フォントファイルの読み込みデータ出力：
public void tafRead(byte[] tbuf){
  // Records are 13 bytes: a 4-byte big-endian character code, 2-byte big-endian texture x and y,
  // 1-byte width and height, signed 1-byte x and y offsets, and a 1-byte advance.
  int ix, bx = 0;
  // Trailing bytes shorter than a whole record are ignored.
  tafVolm = tbuf.Length/13;
  tafCode = new int[tafVolm];
  tafTeX = new float[tafVolm];
  tafTeY = new float[tafVolm];
  tafSzX = new float[tafVolm];
  tafSzY = new float[tafVolm];
  tafOfX = new float[tafVolm];
  tafOfY = new float[tafVolm];
  tafXad = new float[tafVolm];
  for(ix = 0;ix < tafVolm;ix++){
    // searchFontCode needs these codes in ascending order.
    tafCode[ix] = (tbuf[bx] << 24) + (tbuf[bx+1] << 16) + (tbuf[bx+2] << 8) + tbuf[bx+3];
    tafTeX[ix] = (tbuf[bx+4] << 8) + tbuf[bx+5];
    tafTeY[ix] = (tbuf[bx+6] << 8) + tbuf[bx+7];
    tafSzX[ix] = tbuf[bx+8];
    tafSzY[ix] = tbuf[bx+9];
    int wrt = tbuf[bx+10];
    // Offsets are signed bytes. Example: 0xFE gives -2.
    tafOfX[ix] = wrt < 128 ? wrt : wrt - 256;
    wrt = tbuf[bx+11];
    tafOfY[ix] = wrt < 128 ? wrt : wrt - 256;
    tafXad[ix] = tbuf[bx+12];
    bx += 13;
  }
  // Fills the first two glyph/wall colour pairs that ^C0 and ^C1 select.
  focol[0] = makeColor(0x00000000, 0xFF);
  focol[1] = makeColor(0x00FFFFFF, 0xFF);
  focol[2] = makeColor(0x00FFFFFF, 0xFF);
  focol[3] = makeColor(0x00000000, 0xFF);
}

// フォントファイルの文字コードから配列indexを探し出す
public int searchFontCode(int cod){
  // Binary search over tafCode, which must be sorted ascending. It returns the matching index, or
  // -1 when the code is absent or the table is empty.
  int sta = 0, end = tafVolm - 1, ssc = 0;
  // Each step halves the range sta..end. Example: 5 codes searching for the fourth checks index 2
  // first, then index 3.
  while(sta <= end) {
    ssc = (sta + end)/2;
    if(cod == tafCode[ssc]) {
      return ssc;
    } else if(cod < tafCode[ssc]) {
      end = ssc - 1;
    } else {
      sta = ssc + 1;
      continue;
    }
  }
  if(sta == end && cod == tafCode[sta]) {
    return sta;
  }
  return -1;
}
}
