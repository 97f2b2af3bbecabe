using System.Collections.Generic;
using UnityEngine;

public class CSVReader
{
    public static void LoadData(Dictionary<string, string> data, TextAsset file, int valueColumnIndex, int linesToSkip)
    {
        string[] lines = file.text.Split(new char[] { '\n' });

        if (valueColumnIndex <= 0)
        {
            Debug.LogWarning(string.Format("Do odczytania pliku {0} zostal podany niepoprawny indeks kolumny z danymi.", file.name));
            return;
        }

        if (linesToSkip < 0)
        {
            Debug.LogWarning("Wartosc linesToSkip jest nie poprawna. Zostaje ona ustawiona na wartosc 0.");
            linesToSkip = 0;
        }

        for (int i = linesToSkip; i < lines.Length; ++i)
        {
            string[] words = lines[i].Split(new char[] { '\t' });

            //sprawdzanie czy w danej linii powinno być coś do odczytania
            if (words.Length <= valueColumnIndex || string.IsNullOrEmpty(words[0]))
            {
                continue;
            }

            //czyszczenie nazwy
            words[0] = words[0].Trim();//oczyszczanie np. "BIH "
            string dictionayWord;

            //wpisanie do słownika jeżeli nie obsługiwaliśmy tej nazwy ( np. CSS jak i KSS)
            if (!data.TryGetValue(words[0], out dictionayWord))
                data.Add(words[0], words[valueColumnIndex]);
        }
    }
}
