/*
 * Replaces an Image's quad with a grid of divX by divY cells whose rows are shifted sideways by a
 * time-driven sine wave, producing a raster-scroll wobble. Update copies the Image color and marks
 * the graphic dirty every frame, so Unity rebuilds the mesh and calls ModifyMesh each frame.
 * ModifyMesh reads the Image's vertex stream, and GetRasterizedVertices takes two corners from it.
 * It builds a grid of shared points through GetDividedVertex, then expands the grid into two
 * triangles per cell. The fields leftBottom, rightTop and color must be set before
 * GetDividedVertex reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(Image))]
public class RasterScroll : BaseMeshEffect
{
    [SerializeField]
    private int divX = 1;  //横方向の分割数
    [SerializeField]
    private int divY = 32; //縦方向の分割数
    [SerializeField]
    private float range = 124;//横方向のずれ幅 124:0:30% 64:0:50%
    [SerializeField]
    private float frequency = 0.24f;// 0.08 = 1周期(128),0.16 = 2周期(64)
    [SerializeField]
    private float speed = 8;//横方向への移動速度

    private Image img;
    private UIVertex leftBottom;
    private UIVertex rightTop;
    private Color color;

    private List<UIVertex> verts = new List<UIVertex>();
    private List<UIVertex> newVerts = new List<UIVertex>();
    private List<UIVertex> calcVerts = new List<UIVertex>();
    private Image Img
    {
        get { return img != null ? img : (img = GetComponent<Image>()); }
    }

    /// <summary>
    /// Time.time is only read while the mesh is rebuilt, so without SetAllDirty every frame the
    /// wave would freeze.
    /// </summary>
    private void Update(){
        //Imageの色取得
        color = Img.color;
        //Imageの更新
        Img.SetAllDirty();
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive()) { return; }

        verts.Clear();
        vh.GetUIVertexStream(verts);

        verts = GetRasterizedVertices(verts);//ラスタースクロールするメソッド

        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }
    //ラスタースクロールするメソッド４つの頂点データから横方向にずれた複数の矩形親データを作成
    public List<UIVertex> GetRasterizedVertices(List<UIVertex> verts)
    {
        // 0---------------3
        // -               -
        // -               -
        // -               -
        // 1---------------2

        leftBottom = verts[0];//左下
        // Only verts[0] and verts[2] are used, as opposite corners; the rest of the stream is
        // discarded.
        rightTop = verts[2];//右上

        // 親用データを仮に作る
        calcVerts.Clear();
        // A grid of (divX+1)*(divY+1) points, for example 2*33 = 66 with the defaults of 1 and 32.
        calcVerts.Capacity = (divX + 1) * (divY + 1);//計算用ListのCashをセット
        for (int y = 0; y <= divY; y++)
        {
            for (int x = 0; x <= divX; x++)
            {
                //親用UIVertexデータを作成
                calcVerts.Add(GetDividedVertex(x, y));
            }
        }


        // 子用データをつくり、親用ListからコピーするID管理メソッド
        newVerts.Clear();
        // Six vertices per cell, for example 1*32*6 = 192 with the defaults.
        newVerts.Capacity = divX * divY * 6;//()子用Listのサイズをいれる
        for (int y = 0; y < divY; y++)
        {
            for (int x = 0; x < divX; x++)
            {
                // Point (x,y) sits at index y*(divX+1)+x, and each cell becomes the triangles
                // (x,y),(x,y+1),(x+1,y+1) and (x+1,y+1),(x+1,y),(x,y). Neighbouring cells share
                // grid points, so the bent rows stay joined.
                newVerts.Add(calcVerts[y * (divX + 1) + x]);
                newVerts.Add(calcVerts[(y + 1) * (divX + 1) + x]);
                newVerts.Add(calcVerts[(y + 1) * (divX + 1) + x + 1]);
                newVerts.Add(calcVerts[(y + 1) * (divX + 1) + x + 1]);
                newVerts.Add(calcVerts[y * (divX + 1) + x + 1]);
                newVerts.Add(calcVerts[y * (divX + 1) + x]);

            }
        }
        // Returns the reused field list, which is overwritten on the next call.
        return newVerts;
    }
    //UIVertexデーターを作成メソッド
    private UIVertex GetDividedVertex(int indexX, int indexY)
    {
        // The sine term depends only on indexY and time, so all points in a row shift together. At
        // Time.time 0, row 0 moves 0, while row 1 moves sin(0.24)*124, about 29.5.
        UIVertex vert = UIVertex.simpleVert;
        // X軸(横)のタイミングをずらして波打ちにする
        float x = leftBottom.position.x + (rightTop.position.x - leftBottom.position.x) * indexX / divX +
            Mathf.Sin(
                Time.time * speed//横方向の移動速度化する
                + indexY * frequency) * range;//帯の横ズレ 周期化させている
        float y = leftBottom.position.y + (rightTop.position.y - leftBottom.position.y) * indexY / divY;

        // UVs come from the unshifted grid index, so the texture stays fixed while positions move,
        // which bends the image along the wave.
        float u = (float)indexX / divX;//uvデータはぺらぺら化させてないので、参照範囲内で動かしてるイメージ
        float v = (float)indexY / divY;
        vert.position = new Vector2(x, y);
        vert.uv0 = new Vector2(u, v);
        // Uses the color captured in Update, so tint changes on the Image carry into the rebuilt
        // mesh.
        vert.color = color;

        return vert;//親としてUIVertex　List<>
    }
}
