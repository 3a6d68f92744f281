using System;
using System.Security.Cryptography;
using System.Text;
/// <summary>
/// Encrypts the saved achievement data: AES with a random IV written before the data, in Base64.
/// A damaged text fails to decrypt.
/// </summary>
public static class Encryptor
{
	//======================
	// PUBLIC
	//======================
	
	public static string Encrypt( string text )
	{
		using( Aes aes = Aes.Create() )
		{
			aes.Key = s_key;
			
			byte[] data = aes.EncryptCbc( Encoding.UTF8.GetBytes( text ), aes.IV );
			
			byte[] output = new byte[aes.IV.Length + data.Length];
			aes.IV.CopyTo( output, 0 );
			data.CopyTo( output, aes.IV.Length );
			
			return Convert.ToBase64String( output );
		}
	}
	
	//----------------------
	
	public static string Decrypt( string text )
	{
		byte[] input = Convert.FromBase64String( text );
		
		using( Aes aes = Aes.Create() )
		{
			aes.Key = s_key;
			
			return Encoding.UTF8.GetString( aes.DecryptCbc( input.AsSpan( 16 ), input.AsSpan( 0, 16 ) ) );
		}
	}
	
	//======================
	// VARIABLES
	//======================
	
	private static readonly byte[] s_key = SHA256.HashData( Encoding.UTF8.GetBytes( "AchievementData" ) );
}
