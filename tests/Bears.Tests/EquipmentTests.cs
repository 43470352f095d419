/*
 * Checks the inventory helpers. EquipItems equips the items listed by ID from an InvDatabase and
 * then removes itself, UIEquipmentSlot shows and toggles its slot's item, and EquipRandomItem
 * changes the equipment. Each test builds its objects inside EngineHost.Build and then runs one
 * frame so the components start. Database makes the two known items: ID 1, a Sword with levels 5
 * to 10, and ID 2, a Shield with levels 20 to 30.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class EquipmentTests
    {
        [Fact]
        public void EquipItemsEquipsListedItemsAndARandomItemIsEquippedOnClick()
        {
            Game.Start();
            GameObject player = null, button = null;
            UIEquipmentSlot slot = null;
            // The objects are created inside Build and one Step follows, and that step is where
            // EquipItems runs.
            EngineHost.Build(() =>
            {
                Database();
                player = new GameObject("Player");
                player.AddComponent<EquipItems>().itemIDs = new[] { 1, 2 };
                slot = Scenes.Child(player, "WeaponSlot").AddComponent<UIEquipmentSlot>();
                slot.slot = InvBaseItem.Slot.Weapon;
                slot.label = Scenes.Child(slot.gameObject, "Label").AddComponent<UILabel>();
                button = new GameObject("RandomItem");
                button.AddComponent<EquipRandomItem>();
            });
            EngineHost.Step();
            var equipment = player.GetComponent<InvEquipment>();
            var sword = equipment.GetItem(InvBaseItem.Slot.Weapon);
            var shield = equipment.GetItem(InvBaseItem.Slot.Shield);
            Assert.Equal("Sword", sword.baseItem.name);
            // Item levels fall within each base item's min and max, so 5 to 10 for the Sword and
            // 20 to 30 for the Shield.
            Assert.InRange(sword.itemLevel, 5, 10);
            Assert.Equal("Shield", shield.baseItem.name);
            Assert.InRange(shield.itemLevel, 20, 30);
            // Once it has equipped its items, EquipItems is no longer on the player.
            Assert.Null(player.GetComponent<EquipItems>());

            // The slot's label fills in only after its equipment is set and another frame has run.
            slot.equipment = equipment;
            EngineHost.Step();
            Assert.Equal("Sword", slot.label.text);
            // The first click takes the weapon off and clears the label, and the second puts back
            // the same Sword instance.
            Game.Click(slot.gameObject);
            Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
            Assert.Equal("", slot.label.text);
            Game.Click(slot.gameObject);
            Assert.Same(sword, equipment.GetItem(InvBaseItem.Slot.Weapon));

            button.GetComponent<EquipRandomItem>().equipment = equipment;
            Game.Click(button);
            // The random item must replace at least one of the two earlier instances, compared by
            // reference.
            Assert.True(equipment.GetItem(InvBaseItem.Slot.Weapon) != sword || equipment.GetItem(InvBaseItem.Slot.Shield) != shield);
        }

        [Fact]
        public void UnknownIdIsLoggedAndSkipped()
        {
            Game.Start();
            var logs = new List<string>();
            // Every log message is kept so the test can look for the unresolved-ID error.
            Application.logMessageReceived += (message, stack, type) => logs.Add(message);
            GameObject player = null;
            EngineHost.Build(() =>
            {
                Database();
                player = new GameObject("Player");
                player.AddComponent<EquipItems>().itemIDs = new[] { 7, 2 };
            });
            EngineHost.Step();

            // ID 7 is missing from the database, so it is logged and skipped, and ID 2 after it is
            // still equipped.
            Assert.Contains("Can't resolve the item ID of 7", logs);
            Assert.Equal("Shield", player.GetComponent<InvEquipment>().GetItem(InvBaseItem.Slot.Shield).baseItem.name);
        }

        private static void Database()
        {
            new GameObject("Items").AddComponent<InvDatabase>().items = new List<InvBaseItem>
            {
                new InvBaseItem { id16 = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 5, maxItemLevel = 10 },
                new InvBaseItem { id16 = 2, name = "Shield", slot = InvBaseItem.Slot.Shield, minItemLevel = 20, maxItemLevel = 30 }
            };
        }
    }
}
