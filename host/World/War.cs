// War and army: WarManager, the units, nuclear warheads, terrorism, the environment.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class World
    {
        static WarManager War()
        {
            return Manager<WarManager>();
        }

        public static readonly string[] UnitIds = { "UNIT_INFANTRY", "UNIT_TANKS" };

        static List<MilitaryUnit> Units()
        {
            var units = new List<MilitaryUnit>();
            for (int i = 0; i < UnitIds.Length; i++)
            {
                var unit = new MilitaryUnit
                {
                    id = UnitIds[i], localzationKey = UnitIds[i], descriptionKey = UnitIds[i] + "_DESC", icon = Views.BlankTexture, index = i,
                    recruitmentAPPrice = 1 + i, recruitmentMoney = 10 + 20 * i, recruitmentTime = 10 + 10 * i, maintainPrice = 0.1f + 0.2f * i, resourcesCost = 1 + i,
                };
                unit.Set("unitSprite", Views.BlankSprite);
                foreach (var other in UnitIds)
                {
                    unit.battleModyfier.Add(new MilitaryUnit.UnitVersusBattleModifier { unitID = other, offensive = 10 + 10 * i });
                    unit.attackPriorities.Add(new MilitaryUnit.AttackPriorities { unitID = other, priority = 1 });
                }
                units.Add(unit);
            }
            return units;
        }

        static NuclearWarheadsManager Warheads()
        {
            return Manager<NuclearWarheadsManager>();
        }

        static TerrorismManager Terrorism()
        {
            var terrorism = Manager<TerrorismManager>();
            terrorism.UniqueId = "TERROR_1";
            terrorism.Set("startYear", 2001).Set("startMonth", 1).Set("startDay", 1);
            return terrorism;
        }

        static EnvironmentManager Environment()
        {
            var environment = Manager<EnvironmentManager>();
            environment.Set("decreaseDamageInterval", 30).Set("decreaseDamageValue", 1f);
            environment.Set("environmentStateLevels", new List<EnvironmentState>
            {
                new EnvironmentState().Set("damageValueToActivate", 0f).Set("stateNameKey", "ENV_CLEAN").Set("stateIcon", Views.BlankSprite).Set("hideMarker", true),
                new EnvironmentState().Set("damageValueToActivate", 50f).Set("stateNameKey", "ENV_DAMAGED").Set("stateIcon", Views.BlankSprite),
            });
            return environment;
        }
    }
}
