/*
 * Picks the graphic object class for a file type string, letting a registered callback choose
 * first and falling back to the built-in 3D model or 2D sprite class.
 */
namespace Utage
{

// オブジェクトファクトリー
public class AdvGraphicObjectFactory
{
	// オブジェクトファクトリーに登録できるようにしておく
	public delegate void CreateCustom( string fileType, ref System.Type type );
	// カスタムでのオブジェクト作成
	public static CreateCustom CallbackCreateCustom;
	// 名前からオブジェクトを作成関数
	internal static System.Type Create( string graphicFileType )
	{
		if( CallbackCreateCustom != null )
		{
			System.Type type = null;
			CallbackCreateCustom( graphicFileType, ref type );
			// A null result means the callback declined, so the built-in mapping decides.
			if( type != null )
			{
				return type;
			}
		}

		switch( graphicFileType )
		{
		case "3D":
			// 3Dモデルオブジェクト作成
			return typeof( AdvGraphicObject3DModel );
		case "2D":
		// Any unrecognised type string, including null, gets the 2D sprite.
		default:
			// スプライト作成
			return typeof( AdvGraphicObject2DSprite );
		}
	}
}
}
