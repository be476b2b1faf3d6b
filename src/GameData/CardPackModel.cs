/*
 * Named list of card codes; the constructor sets an empty array rather than null.
 */
namespace GameData {

    public class CardPackModel
    {
        public string Code { get; set; }
        public string[] CardCodes { get; set; }

        public CardPackModel() {
            CardCodes = new string[0];
        }
    }

}
