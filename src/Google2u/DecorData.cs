/*
 * Holds the decoration price and unlock table as a singleton built on first use. Its private
 * constructor adds 108 rows, passing every value as a string, in category then option order. Rows
 * are fetched by a rowIds value or by the name of one, and either way the enum ordinal indexes
 * Rows. Row No n therefore sits at Rows[n - 1], and category c, option o at Rows[c * 3 + o]. Every
 * Classic row costs 200 coins with no materials, every Deluxe row costs 300 coins plus materials,
 * and Basic rows cost either 0 or 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Decoration options, three per category in DecorManager.DECOR_NAMES order. Option 0 is the
	/// starting one, option 1 is bought with coins, and option 2 needs a blueprint and materials and
	/// unlocks after one purchase in its category.
	/// </summary>
	public sealed class DecorData : IGoogle2uDB
	{
		/// <summary>
		/// Keep these names in the same order as rowIds and the Rows.Add calls.
		/// </summary>
		public string[] rowNames = new string[] {
			"row1", "row2", "row3", "row4", "row5", "row6", "row7", "row8", "row9", "row10", "row11", "row12",
			"row13", "row14", "row15", "row16", "row17", "row18", "row19", "row20", "row21", "row22", "row23",
			"row24", "row25", "row26", "row27", "row28", "row29", "row30", "row31", "row32", "row33", "row34",
			"row35", "row36", "row37", "row38", "row39", "row40", "row41", "row42", "row43", "row44", "row45",
			"row46", "row47", "row48", "row49", "row50", "row51", "row52", "row53", "row54", "row55", "row56",
			"row57", "row58", "row59", "row60", "row61", "row62", "row63", "row64", "row65", "row66", "row67",
			"row68", "row69", "row70", "row71", "row72", "row73", "row74", "row75", "row76", "row77", "row78",
			"row79", "row80", "row81", "row82", "row83", "row84", "row85", "row86", "row87", "row88", "row89",
			"row90", "row91", "row92", "row93", "row94", "row95", "row96", "row97", "row98", "row99", "row100",
			"row101", "row102", "row103", "row104", "row105", "row106", "row107", "row108"
		};

		/// <summary>
		/// Each member's ordinal is the row's position in Rows.
		/// </summary>
		public enum rowIds
		{
			/// <summary>
			/// 108 members for 36 categories of three options; row108 is ordinal 107, the last
			/// valid index into Rows.
			/// </summary>
			row1, row2, row3, row4, row5, row6, row7, row8, row9, row10, row11, row12, row13, row14, row15,
			row16, row17, row18, row19, row20, row21, row22, row23, row24, row25, row26, row27, row28, row29,
			row30, row31, row32, row33, row34, row35, row36, row37, row38, row39, row40, row41, row42, row43,
			row44, row45, row46, row47, row48, row49, row50, row51, row52, row53, row54, row55, row56, row57,
			row58, row59, row60, row61, row62, row63, row64, row65, row66, row67, row68, row69, row70, row71,
			row72, row73, row74, row75, row76, row77, row78, row79, row80, row81, row82, row83, row84, row85,
			row86, row87, row88, row89, row90, row91, row92, row93, row94, row95, row96, row97, row98, row99,
			row100, row101, row102, row103, row104, row105, row106, row107, row108
		}

		/// <summary>
		/// Public and writable, filled only by the constructor; every lookup indexes it by
		/// position, so the Add order fixes what each rowIds value returns.
		/// </summary>
		public List<DecorDataRow> Rows = new List<DecorDataRow>();

		/// <summary>
		/// Private, so the single table comes only from Instance; every value, prices and material
		/// counts included, is passed as a string.
		/// </summary>
		private DecorData()
		{
			// Columns: No, CategoryIdx, OptionsIdx, Category, Options, Price, Lumber, Iron, Nails, Brick,
			// Paint, RequirementsDisplayed, Requirements, Text, Type. Lookups match CategoryIdx and
			// OptionsIdx, and option indexes must run from 0 with no gaps.
			Rows.Add(new DecorDataRow("row1", "1", "0", "0", "Stairs", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic stairs.", "normal"));
			// Every Classic row costs 200 coins, with 0 in all five material columns, a dash for
			// RequirementsDisplayed and no requirement text.
			Rows.Add(new DecorDataRow("row2", "2", "0", "1", "Stairs", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic stairs.", "normal"));
			// Every Deluxe row reads Price 300, Lumber 2, Iron 0, Nails 2, Brick 0, Paint 0, and
			// requires decor_bought for its own category key to be at least 1; buying all three
			// stairs options costs 0 + 200 + 300 = 500 coins.
			Rows.Add(new DecorDataRow("row3", "3", "0", "2", "Stairs", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 stairs", "decor_bought:stairs >= 1", "Deluxe stairs.", "normal"));
			// Sofa is category 1, so its options start at Rows[1 * 3 + 0] = Rows[3], row No 4.
			Rows.Add(new DecorDataRow("row4", "4", "1", "0", "Sofa", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic sofa.", "normal"));
			Rows.Add(new DecorDataRow("row5", "5", "1", "1", "Sofa", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic sofa.", "normal"));
			Rows.Add(new DecorDataRow("row6", "6", "1", "2", "Sofa", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 sofa", "decor_bought:sofa >= 1", "Deluxe sofa.", "normal"));
			// Multi-word categories appear in lower case in RequirementsDisplayed (stairs
			// handrail) and in lower case with underscores in the requirement key
			// (stairs_handrail).
			Rows.Add(new DecorDataRow("row7", "7", "2", "0", "Stairs Handrail", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic stairs handrail.", "normal"));
			Rows.Add(new DecorDataRow("row8", "8", "2", "1", "Stairs Handrail", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic stairs handrail.", "normal"));
			Rows.Add(new DecorDataRow("row9", "9", "2", "2", "Stairs Handrail", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 stairs handrail", "decor_bought:stairs_handrail >= 1", "Deluxe stairs handrail.", "normal"));
			// Small Plant, category 3 at Rows[9], is the first category whose Basic option costs
			// 100 instead of 0, so its three options total 600 coins.
			Rows.Add(new DecorDataRow("row10", "10", "3", "0", "Small Plant", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic small plant.", "normal"));
			Rows.Add(new DecorDataRow("row11", "11", "3", "1", "Small Plant", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic small plant.", "normal"));
			Rows.Add(new DecorDataRow("row12", "12", "3", "2", "Small Plant", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 small plant", "decor_bought:small_plant >= 1", "Deluxe small plant.", "normal"));
			// Cat Bed, category 4, covers Rows[12] to Rows[14], with a Basic price of 100.
			Rows.Add(new DecorDataRow("row13", "13", "4", "0", "Cat Bed", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic cat bed.", "normal"));
			Rows.Add(new DecorDataRow("row14", "14", "4", "1", "Cat Bed", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic cat bed.", "normal"));
			Rows.Add(new DecorDataRow("row15", "15", "4", "2", "Cat Bed", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 cat bed", "decor_bought:cat_bed >= 1", "Deluxe cat bed.", "normal"));
			// Rocking Chair, category 5, starts at Rows[15] with a free Basic option.
			Rows.Add(new DecorDataRow("row16", "16", "5", "0", "Rocking Chair", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic rocking chair.", "normal"));
			Rows.Add(new DecorDataRow("row17", "17", "5", "1", "Rocking Chair", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic rocking chair.", "normal"));
			Rows.Add(new DecorDataRow("row18", "18", "5", "2", "Rocking Chair", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 rocking chair", "decor_bought:rocking_chair >= 1", "Deluxe rocking chair.", "normal"));
			// Window, category 6: 6 * 3 = 18, so Rows[18], row No 19.
			Rows.Add(new DecorDataRow("row19", "19", "6", "0", "Window", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic window.", "normal"));
			Rows.Add(new DecorDataRow("row20", "20", "6", "1", "Window", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic window.", "normal"));
			Rows.Add(new DecorDataRow("row21", "21", "6", "2", "Window", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 window", "decor_bought:window >= 1", "Deluxe window.", "normal"));
			// Curtain, category 7, starts at Rows[21]; its Basic option costs 100.
			Rows.Add(new DecorDataRow("row22", "22", "7", "0", "Curtain", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic curtain.", "normal"));
			Rows.Add(new DecorDataRow("row23", "23", "7", "1", "Curtain", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic curtain.", "normal"));
			Rows.Add(new DecorDataRow("row24", "24", "7", "2", "Curtain", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 curtain", "decor_bought:curtain >= 1", "Deluxe curtain.", "normal"));
			// Fireplace, category 8, starts at Rows[24] with a free Basic option.
			Rows.Add(new DecorDataRow("row25", "25", "8", "0", "Fireplace", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic fireplace.", "normal"));
			Rows.Add(new DecorDataRow("row26", "26", "8", "1", "Fireplace", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic fireplace.", "normal"));
			Rows.Add(new DecorDataRow("row27", "27", "8", "2", "Fireplace", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 fireplace", "decor_bought:fireplace >= 1", "Deluxe fireplace.", "normal"));
			// Carpet, category 9, starts at Rows[27]; its Basic option costs 100.
			Rows.Add(new DecorDataRow("row28", "28", "9", "0", "Carpet", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic carpet.", "normal"));
			Rows.Add(new DecorDataRow("row29", "29", "9", "1", "Carpet", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic carpet.", "normal"));
			Rows.Add(new DecorDataRow("row30", "30", "9", "2", "Carpet", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 carpet", "decor_bought:carpet >= 1", "Deluxe carpet.", "normal"));
			// Door, category 10: 10 * 3 + 0 + 1 = No 31 for its Basic row, at Rows[30].
			Rows.Add(new DecorDataRow("row31", "31", "10", "0", "Door", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic door.", "normal"));
			Rows.Add(new DecorDataRow("row32", "32", "10", "1", "Door", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic door.", "normal"));
			Rows.Add(new DecorDataRow("row33", "33", "10", "2", "Door", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 door", "decor_bought:door >= 1", "Deluxe door.", "normal"));
			// Tv Set follows the same pattern: tv set in RequirementsDisplayed and tv_set in the
			// requirement key.
			Rows.Add(new DecorDataRow("row34", "34", "11", "0", "Tv Set", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic tv set.", "normal"));
			Rows.Add(new DecorDataRow("row35", "35", "11", "1", "Tv Set", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic tv set.", "normal"));
			Rows.Add(new DecorDataRow("row36", "36", "11", "2", "Tv Set", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 tv set", "decor_bought:tv_set >= 1", "Deluxe tv set.", "normal"));
			// Bookshelf, category 12, starts at Rows[36]; its Basic option costs 100.
			Rows.Add(new DecorDataRow("row37", "37", "12", "0", "Bookshelf", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic bookshelf.", "normal"));
			Rows.Add(new DecorDataRow("row38", "38", "12", "1", "Bookshelf", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic bookshelf.", "normal"));
			Rows.Add(new DecorDataRow("row39", "39", "12", "2", "Bookshelf", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 bookshelf", "decor_bought:bookshelf >= 1", "Deluxe bookshelf.", "normal"));
			// Ceramic, category 13, starts at Rows[39] with a free Basic option.
			Rows.Add(new DecorDataRow("row40", "40", "13", "0", "Ceramic", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic ceramic.", "normal"));
			Rows.Add(new DecorDataRow("row41", "41", "13", "1", "Ceramic", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic ceramic.", "normal"));
			Rows.Add(new DecorDataRow("row42", "42", "13", "2", "Ceramic", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 ceramic", "decor_bought:ceramic >= 1", "Deluxe ceramic.", "normal"));
			// Floor (category 14, key floor) and Lobby Floor (category 29, key lobby_floor) are
			// separate categories with their own rows.
			Rows.Add(new DecorDataRow("row43", "43", "14", "0", "Floor", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic floor.", "normal"));
			Rows.Add(new DecorDataRow("row44", "44", "14", "1", "Floor", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic floor.", "normal"));
			Rows.Add(new DecorDataRow("row45", "45", "14", "2", "Floor", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 floor", "decor_bought:floor >= 1", "Deluxe floor.", "normal"));
			// Lower Wall, category 15 at Rows[45], and Upper Wall, category 23, are separate
			// categories, and both have free Basic options.
			Rows.Add(new DecorDataRow("row46", "46", "15", "0", "Lower Wall", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic lower wall.", "normal"));
			Rows.Add(new DecorDataRow("row47", "47", "15", "1", "Lower Wall", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic lower wall.", "normal"));
			Rows.Add(new DecorDataRow("row48", "48", "15", "2", "Lower Wall", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 lower wall", "decor_bought:lower_wall >= 1", "Deluxe lower wall.", "normal"));
			// Pillar, category 16, starts at Rows[48] with a free Basic option.
			Rows.Add(new DecorDataRow("row49", "49", "16", "0", "Pillar", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic pillar.", "normal"));
			Rows.Add(new DecorDataRow("row50", "50", "16", "1", "Pillar", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic pillar.", "normal"));
			Rows.Add(new DecorDataRow("row51", "51", "16", "2", "Pillar", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 pillar", "decor_bought:pillar >= 1", "Deluxe pillar.", "normal"));
			// Rugs, category 17 at Rows[51]; its display text reads Buy 1 rugs, using the category
			// name unchanged apart from case.
			Rows.Add(new DecorDataRow("row52", "52", "17", "0", "Rugs", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic rugs.", "normal"));
			Rows.Add(new DecorDataRow("row53", "53", "17", "1", "Rugs", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic rugs.", "normal"));
			Rows.Add(new DecorDataRow("row54", "54", "17", "2", "Rugs", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 rugs", "decor_bought:rugs >= 1", "Deluxe rugs.", "normal"));
			// Telephone, category 18, starts at Rows[54] with a free Basic option.
			Rows.Add(new DecorDataRow("row55", "55", "18", "0", "Telephone", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic telephone.", "normal"));
			Rows.Add(new DecorDataRow("row56", "56", "18", "1", "Telephone", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic telephone.", "normal"));
			Rows.Add(new DecorDataRow("row57", "57", "18", "2", "Telephone", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 telephone", "decor_bought:telephone >= 1", "Deluxe telephone.", "normal"));
			// Floor Lamp, category 19, starts at Rows[57]; Basic costs 100, so its three options
			// total 600 coins.
			Rows.Add(new DecorDataRow("row58", "58", "19", "0", "Floor Lamp", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic floor lamp.", "normal"));
			Rows.Add(new DecorDataRow("row59", "59", "19", "1", "Floor Lamp", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic floor lamp.", "normal"));
			Rows.Add(new DecorDataRow("row60", "60", "19", "2", "Floor Lamp", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 floor lamp", "decor_bought:floor_lamp >= 1", "Deluxe floor lamp.", "normal"));
			// Aquarium, category 20: 20 * 3 = 60, so Rows[60], row No 61.
			Rows.Add(new DecorDataRow("row61", "61", "20", "0", "Aquarium", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic aquarium.", "normal"));
			Rows.Add(new DecorDataRow("row62", "62", "20", "1", "Aquarium", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic aquarium.", "normal"));
			Rows.Add(new DecorDataRow("row63", "63", "20", "2", "Aquarium", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 aquarium", "decor_bought:aquarium >= 1", "Deluxe aquarium.", "normal"));
			// Small Statue, category 21 with key small_statue, is separate from Statue, category
			// 34 with key statue.
			Rows.Add(new DecorDataRow("row64", "64", "21", "0", "Small Statue", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic small statue.", "normal"));
			Rows.Add(new DecorDataRow("row65", "65", "21", "1", "Small Statue", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic small statue.", "normal"));
			Rows.Add(new DecorDataRow("row66", "66", "21", "2", "Small Statue", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 small statue", "decor_bought:small_statue >= 1", "Deluxe small statue.", "normal"));
			// Wall Lamp, category 22, starts at Rows[66]; its Basic option costs 100.
			Rows.Add(new DecorDataRow("row67", "67", "22", "0", "Wall Lamp", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic wall lamp.", "normal"));
			Rows.Add(new DecorDataRow("row68", "68", "22", "1", "Wall Lamp", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic wall lamp.", "normal"));
			Rows.Add(new DecorDataRow("row69", "69", "22", "2", "Wall Lamp", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 wall lamp", "decor_bought:wall_lamp >= 1", "Deluxe wall lamp.", "normal"));
			// Upper Wall, category 23, starts at Rows[69] with a free Basic option.
			Rows.Add(new DecorDataRow("row70", "70", "23", "0", "Upper Wall", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic upper wall.", "normal"));
			Rows.Add(new DecorDataRow("row71", "71", "23", "1", "Upper Wall", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic upper wall.", "normal"));
			Rows.Add(new DecorDataRow("row72", "72", "23", "2", "Upper Wall", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 upper wall", "decor_bought:upper_wall >= 1", "Deluxe upper wall.", "normal"));
			// Tall Plant, category 24, starts at Rows[72]; Small Plant and Deco Plant are separate
			// categories.
			Rows.Add(new DecorDataRow("row73", "73", "24", "0", "Tall Plant", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic tall plant.", "normal"));
			Rows.Add(new DecorDataRow("row74", "74", "24", "1", "Tall Plant", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic tall plant.", "normal"));
			Rows.Add(new DecorDataRow("row75", "75", "24", "2", "Tall Plant", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 tall plant", "decor_bought:tall_plant >= 1", "Deluxe tall plant.", "normal"));
			// Wall Decoration, category 25, starts at Rows[75]; its Basic option costs 100.
			Rows.Add(new DecorDataRow("row76", "76", "25", "0", "Wall Decoration", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic wall decoration.", "normal"));
			Rows.Add(new DecorDataRow("row77", "77", "25", "1", "Wall Decoration", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic wall decoration.", "normal"));
			Rows.Add(new DecorDataRow("row78", "78", "25", "2", "Wall Decoration", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 wall decoration", "decor_bought:wall_decoration >= 1", "Deluxe wall decoration.", "normal"));
			Rows.Add(new DecorDataRow("row79", "79", "26", "0", "Birdcage", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic birdcage.", "normal"));
			Rows.Add(new DecorDataRow("row80", "80", "26", "1", "Birdcage", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic birdcage.", "normal"));
			// The requirement key here is bird_cage, with an underscore that the Birdcage name and
			// its display text lack.
			Rows.Add(new DecorDataRow("row81", "81", "26", "2", "Birdcage", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 birdcage", "decor_bought:bird_cage >= 1", "Deluxe birdcage.", "normal"));
			// Statue Base, category 27, starts at Rows[81] with a free Basic option.
			Rows.Add(new DecorDataRow("row82", "82", "27", "0", "Statue Base", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic statue base.", "normal"));
			Rows.Add(new DecorDataRow("row83", "83", "27", "1", "Statue Base", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic statue base.", "normal"));
			Rows.Add(new DecorDataRow("row84", "84", "27", "2", "Statue Base", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 statue base", "decor_bought:statue_base >= 1", "Deluxe statue base.", "normal"));
			// Deco Plant, category 28, starts at Rows[84]; its Basic option costs 100.
			Rows.Add(new DecorDataRow("row85", "85", "28", "0", "Deco Plant", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic deco plant.", "normal"));
			Rows.Add(new DecorDataRow("row86", "86", "28", "1", "Deco Plant", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic deco plant.", "normal"));
			Rows.Add(new DecorDataRow("row87", "87", "28", "2", "Deco Plant", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 deco plant", "decor_bought:deco_plant >= 1", "Deluxe deco plant.", "normal"));
			// Lobby Floor, category 29, starts at Rows[87] with a free Basic option.
			Rows.Add(new DecorDataRow("row88", "88", "29", "0", "Lobby Floor", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic lobby floor.", "normal"));
			Rows.Add(new DecorDataRow("row89", "89", "29", "1", "Lobby Floor", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic lobby floor.", "normal"));
			Rows.Add(new DecorDataRow("row90", "90", "29", "2", "Lobby Floor", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 lobby floor", "decor_bought:lobby_floor >= 1", "Deluxe lobby floor.", "normal"));
			// Fountain, category 30: 30 * 3 = 90, so Rows[90], row No 91.
			Rows.Add(new DecorDataRow("row91", "91", "30", "0", "Fountain", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic fountain.", "normal"));
			Rows.Add(new DecorDataRow("row92", "92", "30", "1", "Fountain", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic fountain.", "normal"));
			Rows.Add(new DecorDataRow("row93", "93", "30", "2", "Fountain", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 fountain", "decor_bought:fountain >= 1", "Deluxe fountain.", "normal"));
			// Grandfather Clock, category 31, starts at Rows[93]; its Basic option costs 100.
			Rows.Add(new DecorDataRow("row94", "94", "31", "0", "Grandfather Clock", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic grandfather clock.", "normal"));
			Rows.Add(new DecorDataRow("row95", "95", "31", "1", "Grandfather Clock", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic grandfather clock.", "normal"));
			Rows.Add(new DecorDataRow("row96", "96", "31", "2", "Grandfather Clock", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 grandfather clock", "decor_bought:grandfather_clock >= 1", "Deluxe grandfather clock.", "normal"));
			// Bartender Place, category 32 at Rows[96], is the last category with a free Basic
			// option.
			Rows.Add(new DecorDataRow("row97", "97", "32", "0", "Bartender Place", "Basic", "0", "0", "0", "0", "0", "0", "-", "", "Basic bartender place.", "normal"));
			Rows.Add(new DecorDataRow("row98", "98", "32", "1", "Bartender Place", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic bartender place.", "normal"));
			Rows.Add(new DecorDataRow("row99", "99", "32", "2", "Bartender Place", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 bartender place", "decor_bought:bartender_place >= 1", "Deluxe bartender place.", "normal"));
			// Bartender Stool, category 33, starts at Rows[99]; its Basic option costs 100.
			Rows.Add(new DecorDataRow("row100", "100", "33", "0", "Bartender Stool", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic bartender stool.", "normal"));
			Rows.Add(new DecorDataRow("row101", "101", "33", "1", "Bartender Stool", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic bartender stool.", "normal"));
			Rows.Add(new DecorDataRow("row102", "102", "33", "2", "Bartender Stool", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 bartender stool", "decor_bought:bartender_stool >= 1", "Deluxe bartender stool.", "normal"));
			// Statue, category 34, starts at Rows[102]; its Basic option costs 100.
			Rows.Add(new DecorDataRow("row103", "103", "34", "0", "Statue", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic statue.", "normal"));
			Rows.Add(new DecorDataRow("row104", "104", "34", "1", "Statue", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic statue.", "normal"));
			Rows.Add(new DecorDataRow("row105", "105", "34", "2", "Statue", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 statue", "decor_bought:statue >= 1", "Deluxe statue.", "normal"));
			// Music Instrument is the last category, 35, covering Rows[105] to Rows[107].
			Rows.Add(new DecorDataRow("row106", "106", "35", "0", "Music Instrument", "Basic", "100", "0", "0", "0", "0", "0", "-", "", "Basic music instrument.", "normal"));
			Rows.Add(new DecorDataRow("row107", "107", "35", "1", "Music Instrument", "Classic", "200", "0", "0", "0", "0", "0", "-", "", "Classic music instrument.", "normal"));
			// Last row: No 108, Rows[107], the ordinal of rowIds.row108; of the 36 categories, 17
			// have a free Basic option and 19 charge 100.
			Rows.Add(new DecorDataRow("row108", "108", "35", "2", "Music Instrument", "Deluxe", "300", "2", "0", "2", "0", "0", "Buy 1 music instrument", "decor_bought:music_instrument >= 1", "Deluxe music instrument.", "normal"));
		}

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow retRow = null;
			try
			{
				// Enum.Parse is case-sensitive here, so row5 parses but ROW5 throws; a numeric
				// string such as 4 parses to that ordinal and returns row5.
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				// Unknown or empty names, null, and numbers outside 0 to 107 all end here, since
				// ArgumentNullException and the indexer's ArgumentOutOfRangeException derive from
				// ArgumentException; the method then returns null.
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retRow;
		}

		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			// Direct index with no parsing; a rowIds value cast from an int outside 0 to 107
			// throws from the indexer, and nothing catches it.
			return Rows[(int)in_RowID];
		}

		public DecorDataRow GetRow(rowIds in_RowID)
		{
			// The typed counterpart of the rowIds GetGenRow, returning DecorDataRow.
			return Rows[(int)in_RowID];
		}

		public DecorDataRow GetRow(string in_RowString)
		{
			DecorDataRow retRow = null;
			try
			{
				// Same parse and catch as the string GetGenRow, so a bad name gives null rather
				// than an exception.
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return retRow;
		}

		/// <summary>
		/// The table is built on the first read of Instance, once.
		/// </summary>
		public static DecorData Instance { get { return NestedDecorData.instance; } }

		private class NestedDecorData
		{
			/// <summary>
			/// The empty static constructor keeps the holder from being marked beforefieldinit,
			/// which holds back building instance until Instance is first read; type initialisation
			/// runs that build only once across threads.
			/// </summary>
			static NestedDecorData() {}
			internal static readonly DecorData instance = new DecorData();
		}
	}
}
