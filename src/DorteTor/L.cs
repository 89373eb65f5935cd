using System.Collections.Generic;

namespace DorteTor
{
	/// <summary>
	/// Language of the texts. English gives the text as given; Turkish gives the entry held for
	/// the English text, else the text itself.
	/// </summary>
	public static class L
	{
		public enum LanguageEnum { EN, TR }

		public static LanguageEnum selectedLanguage { get; private set; }

		// English text => Turkish
		static readonly Dictionary<string, string> tr = new Dictionary<string, string>
		{
			// messages
			{ "Crashed !!!", "Kaza Yaptın !!!" },
			{ "Timeout !!!", "Süre Doldu !!!" },
			{ "Level", "Bölüm" },
			{ "Best", "En İyi" },
			{ "New", "Yeni" },
			{ "RANK", "SIRA" },
			{ "Low", "Düşük" },
			{ "High", "Yüksek" },
			{ "Enabled", "Açık" },
			{ "Disabled", "Kapalı" },
			// menu labels
			{ "Play", "Oyna" },
			{ "Garage", "Garaj" },
			{ "Settings", "Ayarlar" },
			{ "Quit", "Çıkış" },
			{ "Start", "Başla" },
			{ "Main Menu", "Ana Menü" },
			{ "Level Select", "Bölüm Seçimi" },
			{ "Select Level", "Bölüm Seç" },
			{ "Change Level", "Bölüm Değiştir" },
			{ "Next Level", "Sonraki Bölüm" },
			{ "Retry", "Tekrar Dene" },
			{ "Skip Level", "Bölümü Geç" },
			{ "Continue", "Devam Et" },
			{ "Paused", "Duraklatıldı" },
			{ "Game Over", "Oyun Bitti" },
			{ "Parked !", "Park Edildi !" },
			{ "Best Scores", "En İyi Skorlar" },
			{ "Sign In", "Giriş Yap" },
			{ "Sound", "Ses" },
			{ "Graphics Quality", "Grafik Kalitesi" },
			{ "Shadows", "Gölgeler" },
			{ "Automatic Graphics", "Otomatik Grafik" },
			{ "Back", "Geri" },
			{ "Buy", "Satın Al" },
			{ "Plate", "Plaka" },
			{ "Rate the game", "Oyunu puanla" },
			{ "Rate", "Puan Ver" },
			{ "Close", "Kapat" },
			{ "On", "Açık" },
			{ "Off", "Kapalı" },
			{ "Sign in to see the best scores", "En iyi skorları görmek için giriş yap" },
			{ "No connection", "Bağlantı yok" },
			{ "Try our other game", "Diğer oyunumuzu dene" },
			{ "Open", "Aç" },
			{ "Please wait...", "Lütfen bekleyin..." },
			{ "Cancel", "İptal" },
			{ "Warning", "Uyarı" },
		};

		public static void load_EN()
		{
			selectedLanguage = LanguageEnum.EN;
		}

		public static void load_TR()
		{
			selectedLanguage = LanguageEnum.TR;
		}

		public static string t(string text)
		{
			string ret;
			if (selectedLanguage == LanguageEnum.TR && text != null && tr.TryGetValue(text, out ret))
				return ret;
			return text;
		}

		// key names where the text is used (e.g. "/MenuController/SettingsMenu"); the entry is
		// found by the text
		public static string t(string key, string text)
		{
			return t(text);
		}
	}
}
