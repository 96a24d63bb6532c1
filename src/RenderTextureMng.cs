/*
 * Pools RenderTextures so that equal-sized textures can be reused instead of reallocated.
 * CreateRenderTexture builds a key from width, height, depth and format and hands out a pooled
 * texture under that key, or creates a new one if none is waiting. Collection files a texture back
 * under a key built from its own properties. When the singleton is destroyed, every pooled texture
 * is released and the pool is emptied.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderTextureMng : SingletonBase< RenderTextureMng >
{
	/// <summary>
	/// Maps each size/depth/format key to the idle textures waiting for reuse; textures that differ
	/// in any of the four values go to separate lists.
	/// </summary>
	Dictionary< string, List< RenderTexture > > dic_render_textures = new Dictionary< string, List< RenderTexture > >();
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		foreach( var item in dic_render_textures )
		{
			List< RenderTexture > texture = item.Value;
			
			for( int i = 0; i < texture.Count; ++i )
			{
				if( texture[ i ] != null )
				{
					// Frees the texture's GPU resources before dropping the pooled reference.
					texture[ i ].Release();
					texture[ i ] = null;
				}
			}
			
			texture.Clear();
		}
		
		dic_render_textures.Clear();
	}
	
	string Key( int width, int height, int depth, RenderTextureFormat format )
	{
		return StringMng.Format( "{0}_{1}_{2}_{3}", width, height, depth, format );
	}
	
	public RenderTexture CreateRenderTexture( int width, int height, int depth, RenderTextureFormat format )
	{
		// depth 최대값 제한
		depth = Mathf.Min( depth, 16 );
		
		string key = Key( width, height, depth, format );
		
		if( dic_render_textures.ContainsKey( key ) && dic_render_textures[ key ] != null
		&& dic_render_textures[ key ].Count > 0 )
		{
			List< RenderTexture > que = dic_render_textures[ key ];
			
			RenderTexture texture = que[ 0 ];
			// Taking from the front hands out the texture that waited longest; the caller now owns
			// it until it calls Collection.
			que.RemoveAt( 0 );
			
			return texture;
		}
		else
		{
			return new RenderTexture( width, height, depth, format );
		}
	}
	
	public void Collection( RenderTexture render_texture )
	{
		// The key is read back from the texture itself, and depth was clamped to at most 16 at
		// creation, so a texture returned here lands in the list its own request would search.
		string key = Key( render_texture.width, render_texture.height, render_texture.depth, render_texture.format );
		
		if( !dic_render_textures.ContainsKey( key ) )
		{
			dic_render_textures[ key ] = new List< RenderTexture >();
		}
		
		dic_render_textures[ key ].Add( render_texture );
	}
}
