/*
 * Checks that CSVReader.LoadData builds a key-to-text dictionary from tab-separated lines,
 * trimming keys and dropping the header row, lines with no tab and empty keys, while a repeated
 * key keeps its first text.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LanguageFileTests
    {
        [Fact]
        public void LoadDataReadsTabSeparatedKeysSkippingHeaderAndShortLines()
        {
            var file = new TextAsset("KEY\tEnglish\n MENU_START \tStart\nno-tab line\n\tempty key\nMENU_QUIT\tQuit\nMENU_START\tDuplicate\n");
            var data = new Dictionary<string, string>();

            CSVReader.LoadData(data, file, 1, 1);

            // Of the six lines, only MENU_START and MENU_QUIT are left.
            Assert.Equal(2, data.Count);
            Assert.Equal("Start", data["MENU_START"]);
            Assert.Equal("Quit", data["MENU_QUIT"]);
            Assert.False(data.ContainsKey("KEY"));
        }
    }
}
