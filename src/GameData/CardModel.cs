/*
 * Card definition loaded as data and checked by Validate, which reports problems through
 * Debug.LogError and never throws. Nullable fields such as UseCount, CardSpellEffect and the three
 * rune highlight color channels hold values a card may leave unset.
 */
using System.Collections.Generic;
using Core.Enums;
using UnityEngine;

namespace GameData {

    public class CardModel
    {
        public string Code { get; set; }
        public string TitleTranslation { get; set; }
        public string DescriptionTranslation { get; set; }
        public CardType CardType { get; set; }
        public CardRareType CardRareType { get; set; }
        public string RuneCode { get; set; }
        public int Price { get; set; }
        public int? UseCount { get; set; }
        public bool ExcludeFromVault { get; set; }
        public string Image { get; set; }
        public List<string> InfoPerks { get; set; }
        public List<string> Tooltips { get; set; }

        public CardSpellEffect? CardSpellEffect;
        public float? RuneHighlightColor_R;
        public float? RuneHighlightColor_G;
        public float? RuneHighlightColor_B;

        public string SpawnUnitCode;
        public int SpawnUnitCount;

        /// <summary>
        /// InfoPerks starts empty, so a card without perks yields an empty list rather than null.
        /// </summary>
        public CardModel() {
            InfoPerks = new List<string>();
        }

        public void Validate() {
            // Without a Code the later messages could not name the card, so validation stops after
            // this error.
            if (string.IsNullOrEmpty(Code)) {
                Debug.LogError("Field 'Code' is EMPTY!");
                return;
            }

            if (string.IsNullOrEmpty(TitleTranslation)) {
                Debug.LogError($"{GetType().Name} '{Code}' - Field 'TitleTranslation' is REQUIRED!");
            }

            // Only Spell, BlueSpell, RedSpell and Instant pass; None is reported as missing and
            // any other enum value as invalid.
            switch (CardType) {
                case CardType.None:
                    Debug.LogError($"{GetType().Name} '{Code}' - Field 'CardType' is REQUIRED!");
                    break;
                case CardType.Spell:
                case CardType.BlueSpell:
                case CardType.RedSpell:
                case CardType.Instant:
                    break;
                default:
                    Debug.LogError($"{GetType().Name} '{Code}' - Field 'CardType' value '{CardType}' is INVALID!");
                    break;
            }

            // Image is checked even when earlier checks failed, so a single call can log several
            // errors.
            if (string.IsNullOrEmpty(Image)) {
                Debug.LogError($"{GetType().Name} '{Code}' - Field 'Image' is REQUIRED!");
            }
        }
    }
}
