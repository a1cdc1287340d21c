using Engine.Base;
using Engine.Device;
using com.talrerex.HurricaneXOL.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.CompilerServices;

namespace Engine.Scene
{
	/// <summary>
	/// 布告板数据
	/// </summary>
    public class ParticlePoolTemplateData : UniqueObject
    {
    	/// <summary>
    	/// 布告板
    	/// </summary>
        public Vector3 upAxis;	
    	/// <summary>
    	/// 本地坐标包围盒
    	/// </summary>
    	public AABB localBound;

    	/// <summary>
    	/// 软边
    	/// </summary>
    	public bool softEdge;

    	/// <summary>
    	/// 软边的过渡
    	/// </summary>
    	public float softScale;

    	/// <summary>
    	/// 软边强弱的对比
    	/// </summary>
    	public float softContrast;

    	/// <summary>
    	/// 正在使用的材质
    	/// </summary>
    	public Material2 material;

    	/// <summary>
    	/// 绘制方式 Translucent,TranslucentAdd,Add,Modulate,Subtract
    	/// </summary>
    	public BlendMode blend;

    	/// <summary>
    	/// 固定图片
    	/// </summary>
    	public Texture2D texture;

    	/// <summary>
    	/// 列(动态图片)
    	/// </summary>
    	public int animCols;

    	/// <summary>
    	/// 行(动态图片)
    	/// </summary>
    	public int animRows;

    	/// <summary>
    	/// 最大帧数(动态图片)
    	/// </summary>
    	public int animTotalFrames;

    	/// <summary>
    	/// 中心点偏斜量X?
    	/// </summary>
    	public float centerOffsetX;

    	/// <summary>
    	/// 中心点偏斜量Y?
    	/// </summary>
    	public float centerOffsetY;

    	/// <summary>
    	/// 粒子的面向关系
    	/// </summary>
    	public EBillboardFacing facingType;

    	/// <summary>
    	/// 是否精确计算粒子的面向?
    	/// </summary>
    	public bool accurateFacing;

    	/// <summary>
    	/// 存储了深度测试函数和深度写入函数的深度状态变量
    	/// </summary>
    	public RenderStateManager.DepthState depthState;

    	/// <summary>
    	/// 存储了模板测试函数的模板状态变量
    	/// </summary>
    	public RenderStateManager.StencilState stencilState;

    	/// <summary>
    	/// Defaults for every pool template: depth testing stays on so particles are still hidden
    	/// behind solid geometry, but depth writing is off so overlapping translucent particles do
    	/// not hide each other.
    	/// </summary>
    	[MethodImpl(MethodImplOptions.NoInlining)]
        public ParticlePoolTemplateData()
        {
    		this.depthState = new RenderStateManager.DepthState();
    		// Turning this on would let the nearest particle block those drawn after it, leaving
    		// hard cut-outs in blended effects.
    		this.depthState.depthWriteEnable = false;
    		this.depthState.depthEnable = true;
    		// No stencil test unless a caller sets one.
    		this.stencilState = RenderStateManager.StencilState.None;
    	}
    	
    	/// <summary>
    	/// 粒子贴图朝向
    	/// </summary>
    	public enum EBillboardFacing
        {
    	    /// <summary>
    	    /// The first member is the default value, so a new template faces the camera unless
    	    /// facingType is set.
    	    /// </summary>
    	    BillboardFacing_Camera,	
            BillboardFacing_Free,
            BillboardFacing_Velocity,
            BillboardFacing_OrientAxis,
        }
    	
    	/// <summary>
    	/// 贴图绘制时的像素混合模式
    	/// </summary>
    	public enum BlendMode
        {
            Translucent,			// 半透明
            TranslucentAdd,			// 半透叠加
            Add,					// 完全叠加
            Modulate,				// 相乘
            Subtract,				// 相减
        	
            /// <summary>
            /// Unlike the other modes, this one relies on an alpha test rather than blending, as
            /// its name and comment indicate.
            /// </summary>
            OpaqueEmissiveAlphaTest		// 有阿法测试
        }
    }
}
