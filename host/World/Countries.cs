// The map's data: three countries of two provinces each (one to play, one to fight, one to ally),
// one civilization, two cultures (Borea's North Reach is of the northern one, which Borea does not
// accept), terrain, climate and weather; each country's political parameters, taxes, debt and elections.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class World
    {
        public static readonly string[] CountryIds = { "ALD", "BOR", "CYR" };

        /// <summary>Province ids of a country: its capital first.</summary>
        public static string[] ProvincesOf(string country) { return new[] { country + "_1", country + "_2" }; }

        /// <summary>A province's place on the map: the countries side by side, west to east.</summary>
        public static Vector3 ProvincePosition(string province)
        {
            int country = System.Array.IndexOf(CountryIds, province.Substring(0, 3));
            int index = province.EndsWith("_1") ? 0 : 1;
            return new Vector3(-20f + country * 20f + index * 8f, 0f, 0f);
        }

        static readonly Color[] countryColors = { new Color(0.2f, 0.4f, 0.8f), new Color(0.8f, 0.3f, 0.2f), new Color(0.3f, 0.7f, 0.3f) };

        static void FillMap(GameData data)
        {
            data.civilizations = new List<Civilization> { new Civilization { id = "CIV_WEST", localzationKey = "CIV_WEST" } };
            data.cultures = new List<Culture>
            {
                new Culture { id = "CUL_PLAIN", localzationKey = "CUL_PLAIN", cuvilizationId = "CIV_WEST", colorOnMap = Color.gray },
                new Culture { id = "CUL_NORTH", localzationKey = "CUL_NORTH", cuvilizationId = "CIV_WEST", colorOnMap = Color.white },
            };
            data.terrains = new List<Terrain> { new Terrain { id = "TER_PLAINS", localzationKey = "TER_PLAINS", icon = Views.BlankTexture, sprite = Views.BlankSprite, colorOnMap = Color.green } };
            data.weathers = new List<Weather> { new Weather { id = "WEA_CLEAR", localzationKey = "WEA_CLEAR", icon = Views.BlankTexture, sprite = Views.BlankSprite } };
            data.climates = new List<Climate>
            {
                new Climate { id = "CLI_MILD", localzationKey = "CLI_MILD", weatherData = new List<Climate.WeatherData> { new Climate.WeatherData { weatherId = "WEA_CLEAR", startTime = 1, endTime = 12 } } }
            };
            data.provinces = new List<Province>();
            foreach (var country in CountryIds)
                foreach (var id in ProvincesOf(country))
                    data.provinces.Add(new Province
                    {
                        id = id, localzationKey = id, population = 1000, baseGDP = 1000, scorePoints = 1, resources = 20,
                        cultureID = id == "BOR_2" ? "CUL_NORTH" : "CUL_PLAIN", climateID = "CLI_MILD", mostCommonTerrainId = "TER_PLAINS",
                        terrainTypes = new List<Province.TerrainStructure> { new Province.TerrainStructure { terrainID = "TER_PLAINS", participation = 1f } },
                    });
        }

        // Political parameters (0..20 each, their sum gives the system): Aldenia a democracy, Borea authoritarian
        // (a sum of 24, which its first election, in January 2002, brings under 20), Cyrra totalitarian.
        static readonly int[][] politicalParameters = { new[] { 4, 4, 4 }, new[] { 9, 8, 7 }, new[] { 15, 14, 14 } };

        static List<Country> Countries()
        {
            var list = new List<Country>();
            for (int i = 0; i < CountryIds.Length; i++)
            {
                var id = CountryIds[i];
                var provinces = ProvincesOf(id);
                var country = new Country
                {
                    id = id, localzationKey = id, orginalId = id, colorOnMap = countryColors[i],
                    flagTex = Views.BlankTexture, flagSprite = Views.BlankSprite,
                    capitalProvince = provinces[0], capitalProvinceName = provinces[0],
                    economyControl = politicalParameters[i][0], control = politicalParameters[i][1], militarism = politicalParameters[i][2],
                    monthSinceLastVoting = 24, taxingRate = 0.2f, unemployedRate = 0.05f, startingDebt = 0,
                    provinces = new List<Country.NameIndex> { new Country.NameIndex(provinces[0]), new Country.NameIndex(provinces[1]) },
                    coreProvinces = new List<Country.NameIndex> { new Country.NameIndex(provinces[0]), new Country.NameIndex(provinces[1]) },
                    cultures = new List<Country.NameIndex> { new Country.NameIndex("CUL_PLAIN") },
                    army = new List<Country.SelectedUnit> { new Country.SelectedUnit { unitID = "UNIT_INFANTRY", index = 0, number = 10 }, new Country.SelectedUnit { unitID = "UNIT_TANKS", index = 1, number = 2 } },
                };
                list.Add(country);
            }
            list[1].AdditionalTasks.Add(BoreaMissions());
            return list;
        }

        /// <summary>Aldenia and Cyrra are historic enemies: their relations start low enough to be critical.</summary>
        static void HistoricRelations(global::Scenario scenario)
        {
            scenario.defaultHistoricEnemyRelation = -40f;
            scenario.countriesForHistoricalRelation = new List<global::Scenario.HistoricRelation>
            {
                new global::Scenario.HistoricRelation { firstCountry = "ALD", secondCountry = "CYR", relationType = global::Scenario.HistoricRelationType.Enemy },
            };
        }
    }
}
