/*
 * Represents one player currency amount of a given type (the enum lists BP and cash), kept as a
 * decimal string and saved through ES2 under a per-type key. Constructors given a zero amount load
 * the saved string when one exists, and otherwise store the given amount. Every write through
 * Value saves to ES2, flushes PlayerPrefs and refreshes the tagged labels. The static CheckWealth
 * compares a cost with the player's entry in PDataBase.wealth, counting PData.BallBP toward BP,
 * and can deduct it.
 */
using UnityEngine;
using System;
using FenbeNia;
using XMLTable;

namespace FenbeNia
{
    [Serializable]
    public class WealthInfo
    {
        private string value;

        //===============================================================================
        public WealthInfo() { }
        /// <summary>
        /// type is assigned before Init because Init builds its ES2 key from it; a zero amount with
        /// a saved entry keeps the loaded string and returns early, otherwise the given amount,
        /// zero included when nothing is saved, becomes the string.
        /// </summary>
        public WealthInfo(WealthInfo.Type type, long value) { this.type = (int)type; if (Init(value)) return; this.value = value.ToString(); }
        /// <summary>
        /// Because value defaults to 0, new WealthInfo(t) reads the saved amount of type t.
        /// </summary>
        public WealthInfo(int type, long value = 0) { this.type = type; if (Init(value)) return; this.value = value.ToString(); }
        public WealthInfo(WealthInfo.Type type, Enums.ConstantsTableType constType)
        {
            this.type = (int)type;
            // Takes the constants table row at the enum's position and uses its string parsed as
            // int.
            int tableValue = XMLTableManager.constantsTable[(int)constType].Value;
            if (Init(tableValue)) return; value = tableValue.ToString();
        }
        /// <summary>
        /// Indexes the player array, Constants.mainSFXWealth and the key switch; values other than
        /// BP or cash get an empty ES2 key.
        /// </summary>
        public virtual int type { get; private set; }    // 타입 : 0 = BP, 1 = Cash...
        /// <summary>
        /// Parses the stored decimal string on each read.
        /// </summary>
        public virtual ulong Value
        {
            get { return ulong.Parse(value); }
            // Private, so outside code changes the amount only through SetValue or AddValue;
            // CheckWealth's -= reads, subtracts and writes back through this setter.
            private set
            {
                // 변경 전에 바에 대한 효과음 출력
                if (ulong.Parse(this.value) > value)
                    UIManagerBase<UIManager>.AudioPlay(Constants.mainSFXWealth[type], 0, true);

                this.value = value.ToString();
                // Each change is saved under the type's key and flushed immediately, keeping the
                // saved amount equal to the one in memory.
                ES2.Save(this.value, PrefsKeyString(type));
                UnityEngine.PlayerPrefs.Save();
                // Labels refresh only after the new string is stored, so they show the new amount.
                UpdateWealthInfo();
            }
        }
        /// <summary>
        /// n0 adds group separators with no decimals, e.g. 1234567 becomes 1,234,567 under an
        /// English culture.
        /// </summary>
        public virtual string ValueToString { get { return Value.ToString("n0"); } }	// 보유량을 String() 자릿수 포맷으로...

        //===============================================================================
        #region 생성자에서 호출되는 함수
        // Init() : 초기화 => 원하는 밸류가 0일 경우 Prefs에서 읽어온다. 아닐 경우, 정상리턴(fasle) 후 밸류를 초기화를 시킨다.
        private bool Init(long _value)
        {
            // Returning true makes the constructor skip its own assignment; a nonzero amount is
            // never replaced by the saved one.
            if (_value == 0 && ES2.Exists(PrefsKeyString(type)))
            {
                value = ES2.Load<string>(PrefsKeyString(type));
                return true;
            }
            else return false;
        }
        #endregion
        
        //===============================================================================
        public void SetValue(ulong val) { Value = val; }				// 보유량 등록(셋팅)
        public void AddValue(ulong val)
        {
            // Unsigned addition wraps on overflow, so a sum below the old amount means it passed
            // ulong.MaxValue and the amount is clamped there; e.g. MaxValue - 1 plus 5 wraps to 3
            // and is stored as MaxValue.
            ulong totalValue = Value + val;

            if (totalValue < Value)
                Value = ulong.MaxValue;
            else
                Value = totalValue;

            // Add 캔디인 Case 시, 출력 Toast
            if (type == (int)Type.cash)
                PrinoToSingletonGameObject<UIFramework>.Instance.SetToast(string.Format(Localization.Get("text29"),
                                                                                    Localization.Get(((TypeKor)type).ToString()),
                                                                                    val));
        }	// 보유량 등록(추가)

        public void UpdateWealthInfo()  // 보유량 정보 갱신 => Tag 형태로 관리를 한다.
        {
            // Finds active GameObjects by a tag that ends in the type number, e.g. type 1 uses
            // "Wealth Info Value Label Type : 1"; each is expected to carry a UILabel.
            GameObject[] goArray = GameObject.FindGameObjectsWithTag("Wealth Info Value Label Type : " + type);
            foreach (GameObject go in goArray)
                go.GetComponent<UILabel>().text = this.ValueToString;
        }

        //===============================================================================
        #region 정적 함수(Static Function)

        // CheckWealthSuccessPu() : Wealth 체크 후, 성공한 경우 Popup을 출력 후, successAct 진행합니다.
        public static void CheckWealthSuccessPu(WealthInfo wi, string popupText, Action<object> successAct, Action<object> failureAct, object successArg)
        {
            // Only a successful check opens the two-button popup, which receives successAct and
            // successArg; nothing is deducted here, and on a shortfall failureAct runs inside
            // CheckWealth.
            Enums.ErrorCode resCode = CheckWealth(wi, failureAct: failureAct);
            if (resCode == Enums.ErrorCode.S_OK)
                PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(popupText,
                                                                        Localization.Get("text182"),
                                                                        UIFramework.ButtonType.two, successAct, successArg);
        }

        /// <summary>
        /// Public entry that checks against the player's amounts in PDataBase.wealth, indexed by
        /// the target's type.
        /// </summary>
        public static Enums.ErrorCode CheckWealth(WealthInfo targetWI, bool isSetWealth = false, Action<object> failureAct = null)
        { return CheckWealth(PDataBase.wealth, targetWI, isSetWealth, failureAct); }

        /// <summary>
        /// For BP the available total is stored BP plus PData.BallBP, e.g. stored 50 with BallBP 30
        /// covers a cost up to 80; a shortfall runs failureAct, logs, and returns the error code
        /// whose value equals the type number.
        /// </summary>
        private static Enums.ErrorCode CheckWealth(WealthInfo[] playerWI, WealthInfo targetWI, bool isSetWealth = false, Action<object> failureAct = null, Action<object> successAct = null)
        {
            // 현재 재화보다 소비재화가 많은 경우 => Error return
            if ((ulong)((long)playerWI[targetWI.type].Value + ((targetWI.type == (int)Type.BP) ? PData.BallBP : 0)) < targetWI.Value)
            {
                if (failureAct != null) failureAct(null);
                UnityEngine.Debug.LogWarning("[ PrinoTo F/W Log ] " + (WealthInfo.TypeKor)targetWI.type + Localization.Get("text195"));
                return (Enums.ErrorCode)targetWI.type;
            }

            // 만약 저장해줄 경우, 가장 마지막에 결과를 SetWealth([베팅 값] * 2);  호출
            if (isSetWealth)
            {
                // BP cost is taken from the stored amount beyond what BallBP covers, then BallBP
                // is cleared; e.g. cost 100 with BallBP 30 deducts 70 from stored BP. A BallBP that
                // covers the cost pays it alone.
                if (targetWI.type == (int)Type.BP)
                {
                    ulong value = targetWI.Value - (ulong)PData.BallBP;
                    if (targetWI.Value > (ulong)PData.BallBP)
                    {
                        playerWI[targetWI.type].Value -= value;
                        PData.BallBP = 0;
                    }
                    else
                    {
                        PData.BallBP -= (int)targetWI.Value;
                    }

                    // When a Scene_ingame exists, it refreshes its BallBP and the cat's BP after
                    // the deduction.
                    var ingame = UnityEngine.Object.FindObjectOfType<Scene_ingame>();
                    if (ingame != null)
                    {
                        ingame.UpdateBallBP();
                        ingame.cat.InitBP();
                    }
                }
                else
                {
                    // The earlier check guarantees the stored amount covers the cost, so this
                    // subtraction cannot go below zero.
                    playerWI[targetWI.type].Value -= targetWI.Value;
                }
            }

            return Enums.ErrorCode.S_OK;
        }
        #endregion

        //===============================================================================
        #region 일반 함수
        private string PrefsKeyString(int _type)
        {
            string prefsKeyString = string.Empty;

            #region switch case문 - WealthInfo.Type 에 따른 키값
            // Types without a case leave the key empty.
            switch (_type)
            { // 이러한 방식에서는 ConstantsTable로 참조하지 않고, Enum Type으로 하드코딩 처리를 합니다.
                case (int)WealthInfo.Type.BP: prefsKeyString = PDataBase.DataKey.ES2ID_wealthInfo_value_0; break;
                case (int)WealthInfo.Type.cash: prefsKeyString = PDataBase.DataKey.ES2ID_wealthInfo_value_1; break;
            }
            #endregion
            return prefsKeyString;
        }
        #endregion

        public enum Type { BP, cash }
        /// <summary>
        /// Member names are localization keys: casting type to this enum and calling ToString gives
        /// the key for Localization.Get, e.g. cash gives text33.
        /// </summary>
        private enum TypeKor { text233/*BP*/, text33/*캔디*/ };      // Localization
    }
}
