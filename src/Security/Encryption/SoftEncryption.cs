using System;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Security.Encryption
{
	/// <summary>
	/// Class encapsulates an encrypted string value and the seed index needed to decrypt that value with the <see cref="SoftEncryption"/> class.
	/// </summary>
	public class SoftEncryptionValue
	{
		/// <summary>
		/// Index to the seed array used in the encryption process.
		/// </summary>
		public int SeedIndex
		{ get { return _seedIndex; } set { _seedIndex = value; } }

		/// <summary>
		/// The encrypted string value.
		/// </summary>
		public string EncryptedString
		{ get { return _encryptedString; } set { _encryptedString = value; } }
	
		/// <summary>
		/// See <see cref="SeedIndex"/>.
		/// </summary>
		protected int _seedIndex = -1;
		/// <summary>
		/// See <see cref="EncryptedString"/>.
		/// </summary>
		protected string _encryptedString = string.Empty;
	}

	/// <summary>
	/// Class provides a proprietary encryption alogorithm. This class encrypts string values to encrypted strings values with the <see cref="SoftEncryption.Encrypt"/> method. 
	/// Encrypted strings can be decrypted to their original values with the <see cref="SoftEncryption.Decrypt"/> method.
	/// </summary>
	public class SoftEncryption
	{
		/// <summary>
		/// Encryption seed array values, used to encode user values. No retrival method is provided for this reference as its sole utilisation 
		/// is in encrypting user data -- refer generally to <see cref="Randomization"/> as a means to enumerate these values with the same input seed, if reproduction is desired.
		/// </summary>
		// Placeholder seed set of 128 entries; supply the deployment's own seed values here.
		private static int[] _seedArray = new int [128];

		/// <summary>
		/// Static method performs string encryption according to proprietary algorithm. Because the process is randomized, the output <see cref="SoftEncryptionValue"/> 
		/// object is needed in it's entirety to perform decryption with the <see cref="SoftEncryption.Decrypt"/> method.
		/// </summary>
		/// <param name="value">String value for encryption.</param>
		/// <returns>A new type <see cref="SoftEncryptionValue"/> object containing the encrypted string value and related seed index.</returns>
		public static SoftEncryptionValue Encrypt(string value)
		{
			if (string.IsNullOrEmpty(value))
			{ throw new SolnovanInvalidParameterException("value", value, Environment.StackTrace); }

			SoftEncryptionValue returnValue = new SoftEncryptionValue();

			// Select encryption seed value index
			Random random = new Random();
			returnValue.SeedIndex	= random.Next(0,127);

			Randomization encryptionRandomization = new Randomization(_seedArray [returnValue.SeedIndex]);
			
			string encryptedValue = string.Empty;
			foreach (char currentChar in value)
			{
				// Each new character bit coding is randomized
				encryptionRandomization.Initialize(32, 255);
				
				char nextChar = char.MinValue;
				for (int charValue=0; charValue<currentChar; charValue++)
				{ nextChar = (char)encryptionRandomization.Next(true); }
				
				encryptedValue += nextChar;
			}

			returnValue.EncryptedString = encryptedValue;

			return returnValue;
		}

		/// <summary>
		/// Method performs a string decryption for input <see cref="SoftEncryptionValue"/> object encrypted by the <see cref="SoftEncryption.Encrypt"/> method.
		/// </summary>
		/// <param name="encryptionValue">Encrypted string value.</param>
		/// <returns>Decrypted value of <see cref="SoftEncryptionValue.EncryptedString"/>.</returns>
		public static string Decrypt(SoftEncryptionValue encryptionValue)
		{
			if (encryptionValue == null)
			{ throw new SolnovanInvalidParameterException("encryptionValue", null, Environment.StackTrace); }

			if (encryptionValue.EncryptedString.Length == 0)
			{ throw new SolnovanException("Invalid encryption string value", Environment.StackTrace); }

			if (encryptionValue.SeedIndex < 0 ||
				encryptionValue.SeedIndex >= _seedArray.Length)
			{ throw new SolnovanException("Invalid encryption seed index", Environment.StackTrace); }

			Randomization decryptionRandomization = new Randomization(_seedArray[encryptionValue.SeedIndex]);
			
			string returnValue = string.Empty;
			foreach (char currentChar in encryptionValue.EncryptedString)
			{
				// Each character value is the number of draws that it takes to reach its encrypted character.
				decryptionRandomization.Initialize(32, 255);
				
				byte charValue = 1;
				while (currentChar != decryptionRandomization.Next(true))
				{ charValue++; }
				
				char decryptedChar = (char)charValue;
	
				returnValue += decryptedChar;
			}
		
			return returnValue;
		}
	}
}
