using System;
using System.IO;
using UpdateSupport;
using Xunit;

namespace WorkTracer.Tests
{
	public class UpdateSupportTests
	{
		static readonly RSAHelper Signer = new RSAHelper(1024);
		static readonly RSAHelper Other = new RSAHelper(1024);

		static LicenseKey MakeLicense()
		{
			RSAHelper user = new RSAHelper(1024);
			return LicenseKey.CreateLicense("WorkTracer", 17, "Ann Smith", "Acme", "ann@example.org",
				user.GetXmlKey(false), user.GetXmlKey(true), LicenseKey.LicenseTypeEnum.Commercial, 1700000000,
				LicenseKey.BindingTypeEnum.BindingByOsID, LicenseKey.ExpirationTypeEnum.ExpiredByDate, 1800000000,
				Signer, "Issuer", 5);
		}

		[Fact]
		public void LicenseSavedAndLoadedValidatesWithThePublicKeyAndReadsBackItsTerms()
		{
			LicenseKey key = MakeLicense();
			string file = Path.GetTempFileName();
			key.Save(file);
			// the licence dialog hands over the pasted text, wrapped as mailed
			LicenseKey loaded = LicenseKey.LoadFromString("<UpdateSupport.LicenseKey>\r\n" + File.ReadAllText(file) + "</UpdateSupport.LicenseKey>");
			File.Delete(file);

			RSAHelper public_only = RSAHelper.RSAHelperFromString(Signer.GetXmlKey(false));
			Assert.True(loaded.IsSigned);
			Assert.True(loaded.ValidateSign(public_only));
			Assert.False(loaded.ValidateSign(Other));
			Assert.Equal(LicenseKey.LicenseTypeEnum.Commercial, loaded.LicenseType);
			Assert.Equal(LicenseKey.BindingTypeEnum.BindingByOsID, loaded.BindingType);
			Assert.Equal(LicenseKey.ExpirationTypeEnum.ExpiredByDate, loaded.ExpirationType);
			Assert.Equal(1800000000u, loaded.Expiration);
			Assert.Equal(5, loaded.AmountOfLicenses);
			Assert.Equal(17u, loaded.UserID);
			Assert.Equal("Issuer", loaded.Signer);
			Assert.Equal(key.PrivateKey, loaded.PrivateKey);
			Assert.Equal(key.LicenseNumber, loaded.LicenseNumber);
			Assert.Equal(key.GetPassword("salt"), loaded.GetPassword("salt"));
			Assert.NotEqual(key.GetPassword("salt"), loaded.GetPassword("pepper"));
		}

		[Theory]
		[InlineData("UserID: 17", "UserID: 18")]
		[InlineData("ExpirationType: 1-1800000000", "ExpirationType: 1-1900000000")]
		[InlineData("ExpirationType: 1-1800000000", "ExpirationType: 3-1800000000")]
		[InlineData("BindingType: 2", "BindingType: 5")]
		[InlineData("LICENSE KEY", "ACTIVATION KEY")]
		public void ChangedLicenseFailsItsSignatureCheck(string field, string changed)
		{
			string text = MakeLicense().LicenseToString();
			Assert.Contains(field, text);
			text = text.Replace(field, changed);
			if (changed.StartsWith("ACTIVATION"))
			{
				Assert.Throws<LicenseKey.BadLicenseTypeException>(() => LicenseKey.LoadFromString(text));
				Assert.False(ActivationKey.LoadFromString(text).ValidateSign(Signer));
				return;
			}
			Assert.False(LicenseKey.LoadFromString(text).ValidateSign(Signer));
		}

		[Fact]
		public void UnsignedOrUnknownTermsStayUnsignedAndUnknown()
		{
			LicenseKey key = MakeLicense();
			key.UnSign();
			string text = key.LicenseToString().Replace("LicenseType: 3", "LicenseType: 99");
			LicenseKey loaded = LicenseKey.LoadFromString(text);
			Assert.False(loaded.IsSigned);
			Assert.False(loaded.ValidateSign(Signer));
			Assert.Equal(LicenseKey.LicenseTypeEnum.Unknown, loaded.LicenseType);
			loaded.Sign(Signer, "Issuer", true);
			Assert.True(loaded.ValidateSign(Signer));
		}

		[Fact]
		public void ActivationRequestBecomesASignedKeyForItsBinding()
		{
			LicenseKey license = MakeLicense();
			ActivationKey request = ActivationKey.LoadFromString(ActivationKey.CreateActivationRequest(
				license.UserID, license.Project, "OS-1234", license.PublicKey, license.PrivateKey).ToString());
			Assert.True(request.IsValidActivationRequest(license.PrivateKey));
			Assert.False(request.IsValidActivationRequest(MakeLicense().PrivateKey));
			Assert.False(request.IsSigned);

			ActivationKey key = ActivationKey.MakeActivationKey(request, 42, Signer, "Issuer");
			string file = Path.GetTempFileName();
			key.Save(file);
			ActivationKey loaded = ActivationKey.LoadFromFile(file);
			File.Delete(file);
			Assert.True(loaded.ValidateSign(Signer));
			Assert.False(loaded.ValidateSign(Other));
			Assert.False(loaded.IsValidActivationRequest(license.PrivateKey));
			Assert.Equal(42u, loaded.ActivationID);
			Assert.Equal("OS-1234", loaded.Binding);
			Assert.Equal(17u, loaded.ID);

			string moved = loaded.ActivationKeyToString().Replace("Binding: OS-1234", "Binding: OS-9999");
			Assert.False(ActivationKey.LoadFromString(moved).ValidateSign(Signer));
			Assert.Throws<ActivationKey.BadActivationKeyTypeException>(() => ActivationKey.LoadFromString(license.ToString()));
		}

		[Theory]
		[InlineData(BinaryRepresentationType.Base64)]
		[InlineData(BinaryRepresentationType.Hex)]
		[InlineData(BinaryRepresentationType.UUEncode)]
		public void SignaturesAndCipherTextsRoundTripInEachBinaryRepresentation(BinaryRepresentationType type)
		{
			string text = "Ключ licence ü 17";
			string sign = Signer.GetSign(text, type);
			Assert.True(Signer.VerifySign(text, sign, type));
			Assert.False(Signer.VerifySign(text + ".", sign, type));
			Assert.False(Other.VerifySign(text, sign, type));
			Assert.Equal(text, Signer.Decrypt(Signer.Encrypt(text, type), type));
		}
	}
}
