/*
 * Nested Sample type referenced by PData through one private field, holding two private indexes
 * and a public timestamp.
 */
using System;
using UnityEngine;
using XMLTable;
using Cat = GameData.Cat;
using Potion = GameData.Potion;
using Boy = GameData.Boy;

public partial class PData : PDataBase {
    private Sample sample;

    public class Sample {
        int boosterIdx;
        int PotionIdx;
        public DateTime Datetime;

        public Sample() {
        }
    }
}
