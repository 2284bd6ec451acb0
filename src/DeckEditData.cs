/*
 * Holds deck edit data. CARD_STATUS lists the states a card can have while editing. DeckDeta pairs
 * a Deck with an editing flag and a deck type, and builds a comma-separated message from the
 * deck's slots.
 */
using System;
public class DeckEditData {

	[Serializable]
	public enum CARD_STATUS{
		NONE,
		SETTING,
		SAME_SETTING,
		COST_OVER,
		SELECTTING
	};

	[Serializable]
	public class DeckDeta{

		public Deck deck;
		public bool editingStatus;
		/// <summary>
		/// Deck type used when none is assigned.
		/// </summary>
		public int deckType = 10;

		public DeckDeta() {
			deck = null;
			editingStatus = false;
		}

		public void editingReset(){
			editingStatus = false;
		}

		/// <summary>
		/// Builds "deckType,count" followed by a slot_id and card slot id pair per slot. A slot
		/// whose instance has no cached card sends 0. Example: type 10, slot 1 with card slot 5,
		/// slot 2 empty gives "10,2,1,5,2,0".
		/// </summary>
		public string sendMessage(){
			string response = System.String.Empty;
			string body = System.String.Empty;
			int count = 0;
			foreach (Slot slot in deck.slots) {
				MenuCardParam mcp = GameDataCache.getMenuCardParamByInstanceId(slot.instance_id);
				ulong csi = (ulong)(mcp == null ? 0L : (long)mcp.slotId);
				body += "," + slot.slot_id + "," + csi;
				count++;
			}
			response = System.String.Empty + deck.deckType + "," + count + body;
			return response;
		}
	};
}
