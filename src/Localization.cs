using System.Collections;

public class Localization 
{
	//-----
	// PUBLIC
	//-----
	public const string LOCFILE_PATH = "texts/texts_";										// префикс путь к файлам локализации
	public const string LOCFILE_RESOLUTION = ".txt";										// суфикс файлов локализации
	/// <summary>
	/// Index into LANGUAGES; also the fallback when the device language is not listed.
	/// </summary>
	public const int DEFAULT_LANGUAGE = 0; 													// Язык установленный по-умолчанию (для новой инсталяции)

	// Поддерживаемые языки
	// Языки выбираются в приделах платформы в соател. с ISO 639-1 (http://en.wikipedia.org/wiki/List_of_ISO_639-1_codes)
	// Последовательность языков в списке должна совпадать с приложением Tools (texts.exe)
	public static string[] LANGUAGES = { "en", "ru", "ch", "de", "fr", "he" };
	
	// Текущий язык
	public static int getLanguage() { return curLanguage; }									// текущий язык (индекс)
	/// <summary>
	/// Trusts curLanguage to be in range; setLanguage checks only the upper bound, so a negative
	/// index throws here.
	/// </summary>
	public static string getLanguageString() { return LANGUAGES[curLanguage]; }				// язык на текущий момент (строка)
	public static int getLanguagesCount() { return LANGUAGES.Length; }						// кол-во языков
	public static void setLanguage(int index) 												// установка языка (индекс)
	{
		// Only the upper bound is checked.
		if (index < LANGUAGES.Length)
		{
			curLanguage = index;
		}
		else
			Debugger.addError("Error language index");
	}

	//-----------
	// PRIVATE
	//-----------
	private const int MAX_STRING_SIZE = 1024;												// макс. длина фразы
	private static Hashtable locStrings;
	private static int curLanguage;															// текущий язык

	// поддерживается ли язык
	static bool isSupportedLanguage(string lang)
	{
		if (LANGUAGES != null && LANGUAGES.Length > 0)
		{
			for (int i = 0; i < LANGUAGES.Length; i++)
			{
				if (lang == LANGUAGES[i])
					return true;
			}
		}
		else
			Debugger.addError("Supported languages not setup");
		
		return false;
	}
	
	// загрузка текстов
	public static void loadTexts()
	{
		if (locStrings == null)
			locStrings = new Hashtable();
		else
			locStrings.Clear();
		
		// Texts are loaded for the current language; call this again after setLanguage to switch.
		byte[] arr = ResourcesMgr.loadBytes(LOCFILE_PATH + LANGUAGES[curLanguage] + LOCFILE_RESOLUTION);
		if (arr != null)
		{
			// формирование списка строк
			char[] locBuffer = new char[arr.Length / 2];
			int i;
			for (i = 0; i < locBuffer.Length; i++)
				locBuffer[i] = (char)(arr[i * 2] + (arr[i * 2 + 1] << 8));
			arr = null;
			
			int firstCharPos = 0;
			int qoutesCount = 0;

			for (int j = 0; j < locBuffer.Length; j++)
			{
				// найдены '"'
				if (locBuffer[j] == '"') 
				{
					// область позиция '"' ...
					if (qoutesCount < 3)
					{
						if (qoutesCount == 0)
							firstCharPos = j;
						qoutesCount++;
					}
					// выявлен блок текста
					else
					{
						bool hasEqSym = false;
						string key = null;
						string str = null;
						char[] buf = null;
						char[] textBuf = null;
						
						int startPos = -1;
						// блок из выражения типа: "yes" = "да"
						// изолиованный блок строки
						buf = new char[j - firstCharPos + 1];
						for (int k = 0; k < buf.Length; k++)
							buf[k] = locBuffer[firstCharPos + k];
						
						// разбор блока
						for (int k = 0; k < buf.Length; k++)
						{
							// равно
							if (buf[k] == '=')
							{
								hasEqSym = true;
							}
							else if (buf[k] == '"')
							{
								// найдено начало блока
								if (startPos < 0)
								{
									// начальная позиция первого символа в строке
									startPos = k + 1;
								}
								// найден конец блока
								else
								{
									// определение текста
									if (key == null)
									{
										// первая строка
										textBuf = new char[k - startPos];											
										for (int l = 0; l < textBuf.Length; l++)
											textBuf[l] = buf[startPos + l];
										key = new string(textBuf);
										startPos = -1;
									}
									else if (hasEqSym)
									{
										// вторая строка
										textBuf = new char[k - startPos];											
										for (int l = 0; l < textBuf.Length; l++)
											textBuf[l] = buf[startPos + l];
										str = new string(textBuf);
									}
								}
							}
						}
						
						// если нашли строку добавляем в хэш
						if (key != null && str != null)
						{
							// Hashtable.Add throws on a duplicate key, so each key may appear only
							// once per file.
							locStrings.Add(key, str);
						}
						else if (key != null)
						{
							Debugger.addError("Localization string, key = '" + key + "', str - unknown");
						}
						else if (str != null)
						{
							Debugger.addError("Localization string, str = '" + str + "', key - unknown");
						}
						else
						{
							Debugger.addError("Localization string, key - unknown, str - unknown");
						}
						
						// Resets per entry, so text between blocks (newlines, comments without
						// quotes) is ignored.
						qoutesCount = 0;
					}
				}
			}
			
			// ошибкам места в тексте
			if (qoutesCount != 0)
				Debugger.addError("Localization text error end of file");
		}
		else
			Debugger.addError("Localizations not found - 'texts/texts_" + LANGUAGES[curLanguage] + "'");
	}
	
	//-------------------
	// получить фразу из базы
	//-------------------
	public static string getLocText(string key)
	{
		if (locStrings == null)
		{
			Debugger.addError("Localization texts not loaded'");
			// Returns marker strings instead of null so the UI shows a visible placeholder.
			return "no_texts.";
		}
		
		if (!locStrings.ContainsKey(key))
		{
			Debugger.addError("Localization key not found - '" + key + "'");
			return "no_key. ";
		}
		
		return (string)locStrings[key];
	}
	
	//-----------------
	//-----------------
	public static void init()
	{
		locStrings = null;
		curLanguage = DEFAULT_LANGUAGE;
		
		// Matches the device language code against LANGUAGES; if none match, DEFAULT_LANGUAGE
		// stays.
		string _lang = Utils.getCurrentLanguage();
		
		for (int i = 0; i < LANGUAGES.Length; i++)
		{
			if (LANGUAGES[i] == _lang)
				curLanguage = i;
		}
	}
}
