namespace DraneVio.Drawing
{
    /// <summary>
    /// Symbol library for Point symbols
    /// </summary>
    /// <remarks><para>This class exposes public point symbols from <see cref="SymbolLibrary"/> by returning <see cref="SymbolLibraryItem"/> object.</para>
    ///<para>For more information, see <see cref="SymbolLibrary"/> class description.</para>
    /// </remarks>
    public static class SymbolLibraryPoint
	{
        /// <summary>
        /// Shared by every getter below and passed by reference, so GetSymbolPoint can write into
        /// it; nothing in this class reads the value it leaves behind.
        /// </summary>
        static int i = 0;

        /// <summary>
        /// Returns the pushpin 1 point symbol
        /// </summary>
        public static SymbolLibraryItem Pushpin1
        {
			get{
				// Point symbol ids sit in the low range that SymbolLibraryEnumerator starts at 0
				// for SymbolPoint; this property returns the item for id 19.
				return SymbolLibrary.GetSymbolPoint(19,ref i);
			}
		}
        /// <summary>
        /// Returns the pushpin 2 point symbol
        /// </summary>
        public static SymbolLibraryItem Pushpin2
        {
			get{
				// Each access returns whatever GetSymbolPoint produces for this id, and also
				// overwrites the shared field i.
				return SymbolLibrary.GetSymbolPoint(20,ref i);
			}
		}
        /// <summary>
        /// Returns the pushpin 3 point symbol
        /// </summary>
        public static SymbolLibraryItem Pushpin3
        {
			get{
				return SymbolLibrary.GetSymbolPoint(21,ref i);
			}
		}
        /// <summary>
        /// Returns the pushpin buy here point symbol
        /// </summary>
        public static SymbolLibraryItem PushpinBuyHere
        {
			get{
				// Ids run upward by one for each property from Pushpin1 onward.
				return SymbolLibrary.GetSymbolPoint(22,ref i);
			}
		}
        /// <summary>
        /// Returns the pushpin hotspot point symbol
        /// </summary>
        public static SymbolLibraryItem PushpinHotSpot
        {
			get{
				return SymbolLibrary.GetSymbolPoint(23, ref i);
			}
		}
        /// <summary>
        /// Returns the pushpin meet 1 point symbol
        /// </summary>
        public static SymbolLibraryItem PushpinMeet1
        {
			get{
				return SymbolLibrary.GetSymbolPoint(24, ref i);
			}
		}
        /// <summary>
        /// Returns the pushpin meet 2 point symbol
        /// </summary>
        public static SymbolLibraryItem PushpinMeet2
        {
			get{
				return SymbolLibrary.GetSymbolPoint(25, ref i);
			}
		}
        /// <summary>
        /// Returns the callout 1 point symbol
        /// </summary>
        public static SymbolLibraryItem Callout1
        {
			get{
				// The callout symbols use ids 26 and 27.
				return SymbolLibrary.GetSymbolPoint(26, ref i);
			}
		}
        /// <summary>
        /// Returns the callout 2 point symbol
        /// </summary>
        public static SymbolLibraryItem Callout2
        {
			get{
				return SymbolLibrary.GetSymbolPoint(27, ref i);
			}
		}
        /// <summary>
        /// Returns the arrow 1 point symbol
        /// </summary>
        public static SymbolLibraryItem Arrow1
        {
			get{
				// The arrow symbols use ids 28 through 30.
				return SymbolLibrary.GetSymbolPoint(28, ref i);
			}
		}
        /// <summary>
        /// Returns the arrow 2 point symbol
        /// </summary>
        public static SymbolLibraryItem Arrow2
        {
			get{
				return SymbolLibrary.GetSymbolPoint(29, ref i);
			}
		}
        /// <summary>
        /// Returns the arrow 3 point symbol
        /// </summary>
        public static SymbolLibraryItem Arrow3
        {
			get{
				return SymbolLibrary.GetSymbolPoint(30, ref i);
			}
		}
        /// <summary>
        /// Returns the airplane 1 point symbol
        /// </summary>
        public static SymbolLibraryItem Airplane1
        {
			get{
				// The airplane and airport symbols use ids 31 through 33.
				return SymbolLibrary.GetSymbolPoint(31, ref i);
			}
		}
        /// <summary>
        /// Returns the airplane 2 point symbol
        /// </summary>
        public static SymbolLibraryItem Airplane2
        {
			get{
				return SymbolLibrary.GetSymbolPoint(32, ref i);
			}
		}
        /// <summary>
        /// Returns the airport point symbol
        /// </summary>
        public static SymbolLibraryItem Airport
        {
			get{
				return SymbolLibrary.GetSymbolPoint(33, ref i);
			}
		}
        /// <summary>
        /// Returns the car 1 point symbol
        /// </summary>
        public static SymbolLibraryItem Car1
        {
			get{
				// The car, bus and train symbols use ids 34 through 40.
				return SymbolLibrary.GetSymbolPoint(34, ref i);
			}
		}
        /// <summary>
        /// Returns the car 2 point symbol
        /// </summary>
        public static SymbolLibraryItem Car2
        {
			get{
				return SymbolLibrary.GetSymbolPoint(35, ref i);
			}
		}
        /// <summary>
        /// Returns the car rental point symbol
        /// </summary>
        public static SymbolLibraryItem CarRental
        {
			get{
				return SymbolLibrary.GetSymbolPoint(36, ref i);
			}
		}
        /// <summary>
        /// Returns the bus point symbol
        /// </summary>
        public static SymbolLibraryItem Bus
        {
			get{
				return SymbolLibrary.GetSymbolPoint(37, ref i);
			}
		}
        /// <summary>
        /// Returns the bus station point symbol
        /// </summary>
        public static SymbolLibraryItem BusStation
        {
			get{
				return SymbolLibrary.GetSymbolPoint(38, ref i);
			}
		}
        /// <summary>
        /// Returns the train point symbol
        /// </summary>
        public static SymbolLibraryItem Train
        {
			get{
				return SymbolLibrary.GetSymbolPoint(39, ref i);
			}
		}
        /// <summary>
        /// Returns the train station point symbol
        /// </summary>
        public static SymbolLibraryItem TrainStation
        {
			get{
				return SymbolLibrary.GetSymbolPoint(40, ref i);
			}
		}
        /// <summary>
        /// Returns the highway point symbol
        /// </summary>
        public static SymbolLibraryItem Highway
        {
			get{
				// Highway uses id 41.
				return SymbolLibrary.GetSymbolPoint(41, ref i);
			}
		}
        /// <summary>
        /// Returns the rest area point symbol
        /// </summary>
        public static SymbolLibraryItem RestArea
        {
			get{
				// RestArea passes id 43.
				return SymbolLibrary.GetSymbolPoint(43, ref i);
			}
		}
        /// <summary>
        /// Returns the picnic area point symbol
        /// </summary>
        public static SymbolLibraryItem PicnicArea
        {
			get{
				// PicnicArea passes id 43, the same id that RestArea passes.
				return SymbolLibrary.GetSymbolPoint(43, ref i);
			}
		}
        /// <summary>
        /// Returns the scenery point symbol
        /// </summary>
        public static SymbolLibraryItem Scenery
        {
			get{
				// Scenery uses id 44.
				return SymbolLibrary.GetSymbolPoint(44, ref i);
			}
		}
        /// <summary>
        /// Returns the campground point symbol
        /// </summary>
        public static SymbolLibraryItem Campground
        {
			get{
				return SymbolLibrary.GetSymbolPoint(45, ref i);
			}
		}
        /// <summary>
        /// Returns the hotel point symbol
        /// </summary>
        public static SymbolLibraryItem Hotel
        {
			get{
				return SymbolLibrary.GetSymbolPoint(46, ref i);
			}
		}
        /// <summary>
        /// Returns the beach point symbol
        /// </summary>
        public static SymbolLibraryItem Beach
        {
			get{
				// Each getter makes its own call, so repeated reads go back to the library every
				// time.
				return SymbolLibrary.GetSymbolPoint(47, ref i);
			}
		}
        /// <summary>
        /// Returns the restaurant point symbol
        /// </summary>
        public static SymbolLibraryItem Restaurant
        {
			get{
				return SymbolLibrary.GetSymbolPoint(48, ref i);
			}
		}
        /// <summary>
        /// Returns the Fast food point symbol
        /// </summary>
        public static SymbolLibraryItem FastFood
        {
			get{
				return SymbolLibrary.GetSymbolPoint(49, ref i);
			}
		}
        /// <summary>
        /// Returns the coffee shop point symbol
        /// </summary>
        public static SymbolLibraryItem CoffeeShop
        {
			get{
				// The food and drink symbols use ids 48 through 51.
				return SymbolLibrary.GetSymbolPoint(50, ref i);
			}
		}
        /// <summary>
        /// Returns the pub point symbol
        /// </summary>
        public static SymbolLibraryItem Pub
        {
			get{
				return SymbolLibrary.GetSymbolPoint(51, ref i);
			}
		}
        /// <summary>
        /// Returns the shopping point symbol
        /// </summary>
        public static SymbolLibraryItem Shopping
        {
			get{
				// The shop symbols use ids 52 through 55.
				return SymbolLibrary.GetSymbolPoint(52, ref i);
			}
		}
        /// <summary>
        /// Returns the music store point symbol
        /// </summary>
        public static SymbolLibraryItem MusicStore
        {
			get{
				return SymbolLibrary.GetSymbolPoint(53, ref i);
			}
		}
        /// <summary>
        /// Returns the technology store point symbol
        /// </summary>
        public static SymbolLibraryItem TechStore
        {
			get{
				return SymbolLibrary.GetSymbolPoint(54, ref i);
			}
		}
        /// <summary>
        /// Returns the book store point symbol
        /// </summary>
        public static SymbolLibraryItem BookStore
        {
			get{
				return SymbolLibrary.GetSymbolPoint(55, ref i);
			}
		}
        /// <summary>
        /// Returns the cinema point symbol
        /// </summary>
        public static SymbolLibraryItem Cinema
        {
			get{
				// The entertainment symbols use ids 56 through 59.
				return SymbolLibrary.GetSymbolPoint(56, ref i);
			}
		}
        /// <summary>
        /// Returns the concert point symbol
        /// </summary>
        public static SymbolLibraryItem Concert
        {
			get{
				return SymbolLibrary.GetSymbolPoint(57, ref i);
			}
		}
        /// <summary>
        /// Returns the spa point symbol
        /// </summary>
        public static SymbolLibraryItem Spa
        {
			get{
				return SymbolLibrary.GetSymbolPoint(58, ref i);
			}
		}
        /// <summary>
        /// Returns the casino point symbol
        /// </summary>
        public static SymbolLibraryItem Casino
        {
			get{
				return SymbolLibrary.GetSymbolPoint(59, ref i);
			}
		}
        /// <summary>
        /// Returns the Gym point symbol
        /// </summary>
        public static SymbolLibraryItem Gym
        {
			get{
				// The sport symbols use ids 60 through 65.
				return SymbolLibrary.GetSymbolPoint(60, ref i);
			}
		}
        /// <summary>
        /// Returns the stadium point symbol
        /// </summary>
        public static SymbolLibraryItem Stadium
        {
			get{
				return SymbolLibrary.GetSymbolPoint(61, ref i);
			}
		}
        /// <summary>
        /// Returns the extreme sport point symbol
        /// </summary>
        public static SymbolLibraryItem ExtremeSport
        {
			get{
				return SymbolLibrary.GetSymbolPoint(62, ref i);
			}
		}
        /// <summary>
        /// Returns the ski point symbol
        /// </summary>
        public static SymbolLibraryItem Ski
        {
			get{
				return SymbolLibrary.GetSymbolPoint(63, ref i);
			}
		}
        /// <summary>
        /// Returns the golf point symbol
        /// </summary>
        public static SymbolLibraryItem Golf
        {
			get{
				return SymbolLibrary.GetSymbolPoint(64, ref i);
			}
		}
        /// <summary>
        /// Returns the fishing point symbol
        /// </summary>
        public static SymbolLibraryItem Fishing
        {
			get{
				return SymbolLibrary.GetSymbolPoint(65, ref i);
			}
		}
        /// <summary>
        /// Returns the gambling event point symbol
        /// </summary>
        public static SymbolLibraryItem GamblingEvent
        {
			get{
				return SymbolLibrary.GetSymbolPoint(66, ref i);
			}
		}
        /// <summary>
        /// Returns the house point symbol
        /// </summary>
        public static SymbolLibraryItem House
        {
			get{
				// The service symbols use ids 67 through 73.
				return SymbolLibrary.GetSymbolPoint(67, ref i);
			}
		}
        /// <summary>
        /// Returns the bank point symbol
        /// </summary>
        public static SymbolLibraryItem Bank
        {
			get{
				return SymbolLibrary.GetSymbolPoint(68, ref i);
			}
		}
        /// <summary>
        /// Returns the hospital point symbol
        /// </summary>
        public static SymbolLibraryItem Hospital
        {
			get{
				return SymbolLibrary.GetSymbolPoint(69, ref i);
			}
		}
        /// <summary>
        /// Returns the government services point symbol
        /// </summary>
        public static SymbolLibraryItem GovernmentServices
        {
			get{
				return SymbolLibrary.GetSymbolPoint(70, ref i);
			}
		}
        /// <summary>
        /// Returns the library point symbol
        /// </summary>
        public static SymbolLibraryItem Library
        {
			get{
				return SymbolLibrary.GetSymbolPoint(71, ref i);
			}
		}
        /// <summary>
        /// Returns the post office point symbol
        /// </summary>
        public static SymbolLibraryItem PostOffice
        {
			get{
				return SymbolLibrary.GetSymbolPoint(72, ref i);
			}
		}
        /// <summary>
        /// Returns the school point symbol
        /// </summary>
        public static SymbolLibraryItem School
        {
			get{
				return SymbolLibrary.GetSymbolPoint(73, ref i);
			}
		}
        /// <summary>
        /// Returns the marina point symbol
        /// </summary>
        public static SymbolLibraryItem Marina
        {
			get{
				// Marina uses id 74 and Danger uses id 75.
				return SymbolLibrary.GetSymbolPoint(74, ref i);
			}
		}
        /// <summary>
        /// Returns the danger point symbol
        /// </summary>
        public static SymbolLibraryItem Danger
        {
			get{
				return SymbolLibrary.GetSymbolPoint(75, ref i);
			}
		}
        /// <summary>
        /// Returns the nuclear point symbol
        /// </summary>
        public static SymbolLibraryItem Nuclear
        {
			get{
				// Nuclear passes id 77.
				return SymbolLibrary.GetSymbolPoint(77, ref i);
			}
		}

	}
}
