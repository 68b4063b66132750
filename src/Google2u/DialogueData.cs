/*
 * Holds a fixed table of 259 tutorial dialogue steps as DialogueDataRow objects. The table is
 * built once in a lazily created singleton and read either by row name or by rowIds member. The
 * private constructor fills Rows in step order, so each row's position equals the ordinal of the
 * rowIds member with the same name, and also equals its No value minus one. Every lookup turns its
 * argument into that ordinal and indexes Rows directly. The string forms go through Enum.Parse and
 * log and return null when the argument cannot be used, while the enum forms do no checking. Rows
 * is a public list, so this order rule holds only while nothing adds, removes or reorders its
 * entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	/// Tutorial steps, one row per step in the 1-based numbering of DialogueEventData's
	/// DialogueStart and DialogueEnd. The rows cover every tutorial that can be shown (up to
	/// Hint_Promo, step 258) and the step after it, which an event check reads ahead.
	/// </summary>
	public sealed class DialogueData : IGoogle2uDB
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
			"row101", "row102", "row103", "row104", "row105", "row106", "row107", "row108", "row109", "row110",
			"row111", "row112", "row113", "row114", "row115", "row116", "row117", "row118", "row119", "row120",
			"row121", "row122", "row123", "row124", "row125", "row126", "row127", "row128", "row129", "row130",
			"row131", "row132", "row133", "row134", "row135", "row136", "row137", "row138", "row139", "row140",
			"row141", "row142", "row143", "row144", "row145", "row146", "row147", "row148", "row149", "row150",
			"row151", "row152", "row153", "row154", "row155", "row156", "row157", "row158", "row159", "row160",
			"row161", "row162", "row163", "row164", "row165", "row166", "row167", "row168", "row169", "row170",
			"row171", "row172", "row173", "row174", "row175", "row176", "row177", "row178", "row179", "row180",
			"row181", "row182", "row183", "row184", "row185", "row186", "row187", "row188", "row189", "row190",
			"row191", "row192", "row193", "row194", "row195", "row196", "row197", "row198", "row199", "row200",
			"row201", "row202", "row203", "row204", "row205", "row206", "row207", "row208", "row209", "row210",
			"row211", "row212", "row213", "row214", "row215", "row216", "row217", "row218", "row219", "row220",
			"row221", "row222", "row223", "row224", "row225", "row226", "row227", "row228", "row229", "row230",
			"row231", "row232", "row233", "row234", "row235", "row236", "row237", "row238", "row239", "row240",
			"row241", "row242", "row243", "row244", "row245", "row246", "row247", "row248", "row249", "row250",
			"row251", "row252", "row253", "row254", "row255", "row256", "row257", "row258", "row259"
		};

		/// <summary>
		/// Each member's ordinal is the row's position in Rows.
		/// </summary>
		public enum rowIds
		{
			/// <summary>
			/// Members have no explicit values, so they take 0 to 258 in declaration order: row1 is
			/// 0, row2 is 1, and rowN is N minus 1. GetRow and GetGenRow cast the member straight
			/// to an int and use it as a list index. Inserting a member anywhere but the end, or
			/// giving one an explicit value, moves every later lookup onto a different row unless
			/// Rows is reordered to match.
			/// </summary>
			row1, row2, row3, row4, row5, row6, row7, row8, row9, row10, row11, row12, row13, row14, row15,
			row16, row17, row18, row19, row20, row21, row22, row23, row24, row25, row26, row27, row28, row29,
			row30, row31, row32, row33, row34, row35, row36, row37, row38, row39, row40, row41, row42, row43,
			row44, row45, row46, row47, row48, row49, row50, row51, row52, row53, row54, row55, row56, row57,
			row58, row59, row60, row61, row62, row63, row64, row65, row66, row67, row68, row69, row70, row71,
			row72, row73, row74, row75, row76, row77, row78, row79, row80, row81, row82, row83, row84, row85,
			row86, row87, row88, row89, row90, row91, row92, row93, row94, row95, row96, row97, row98, row99,
			row100, row101, row102, row103, row104, row105, row106, row107, row108, row109, row110, row111,
			row112, row113, row114, row115, row116, row117, row118, row119, row120, row121, row122, row123,
			row124, row125, row126, row127, row128, row129, row130, row131, row132, row133, row134, row135,
			row136, row137, row138, row139, row140, row141, row142, row143, row144, row145, row146, row147,
			row148, row149, row150, row151, row152, row153, row154, row155, row156, row157, row158, row159,
			row160, row161, row162, row163, row164, row165, row166, row167, row168, row169, row170, row171,
			row172, row173, row174, row175, row176, row177, row178, row179, row180, row181, row182, row183,
			row184, row185, row186, row187, row188, row189, row190, row191, row192, row193, row194, row195,
			row196, row197, row198, row199, row200, row201, row202, row203, row204, row205, row206, row207,
			row208, row209, row210, row211, row212, row213, row214, row215, row216, row217, row218, row219,
			row220, row221, row222, row223, row224, row225, row226, row227, row228, row229, row230, row231,
			row232, row233, row234, row235, row236, row237, row238, row239, row240, row241, row242, row243,
			row244, row245, row246, row247, row248, row249, row250, row251, row252, row253, row254, row255,
			/// <summary>
			/// row259 is the last member, with ordinal 258, the highest valid index into Rows. A
			/// rowIds value above it, which a cast such as (rowIds)300 can produce, has no row
			/// behind it.
			/// </summary>
			row256, row257, row258, row259
		}

		/// <summary>
		/// Filled by the constructor in step order with 259 entries; index i holds the row whose No
		/// column is i plus 1. The field is public and not read-only, so code that appends, removes
		/// or sorts entries breaks the link between rowIds ordinals and list positions that all
		/// four lookups depend on.
		/// </summary>
		public List<DialogueDataRow> Rows = new List<DialogueDataRow>();

		/// <summary>
		/// Private, so the only instance reachable from outside is the one built by
		/// NestedDialogueData and returned by Instance. The order of the Add calls, not the
		/// row-name string passed first, decides each row's index. The first argument therefore
		/// matches what the lookups return only while the call sits at the matching position.
		/// </summary>
		private DialogueData()
		{
			// Columns: No, Char, Expression, Type, Text, Button_1, Button_2, Arrow, ForceClickObject,
			// AppearTrigger, HideTrigger, Position, AboveWindow, FlipDisplay, SFX. Each step waits for its
			// first button; in the opening a few steps first wait for the event of the mail, the letter or
			// the photo. The last step of a tutorial carries the action its scene needs to go on:
			// the hidden object tutorials bring the customers in, the opening goes to level select, the
			// first pet event gives the cat and the hexagon tutorial starts the timer.
			Rows.Add(new DialogueDataRow("row1", "1", "Emma", "normal", "Tutorial", "dialog_1", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Steps 1 to 9 and most later steps share one shape. Button_1 is the plain label OK;
			// Button_2, Arrow, ForceClickObject and both trigger columns are empty; Position is
			// 0,0; AboveWindow and FlipDisplay are FALSE; SFX is empty. The Text column holds
			// dialog_ followed by the step number, so step 2 reads dialog_2.
			Rows.Add(new DialogueDataRow("row2", "2", "Emma", "normal", "Tutorial", "dialog_2", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row3", "3", "Emma", "normal", "Tutorial", "dialog_3", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row4", "4", "Emma", "normal", "Tutorial", "dialog_4", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row5", "5", "Emma", "normal", "Tutorial", "dialog_5", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row6", "6", "Emma", "normal", "Tutorial", "dialog_6", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row7", "7", "Emma", "normal", "Tutorial", "dialog_7", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row8", "8", "Emma", "normal", "Tutorial", "dialog_8", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row9", "9", "Emma", "normal", "Tutorial", "dialog_9", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// First Button_1 value with an action. The label and an action name are joined by a
			// pipe and the prefix action:, giving OK|action:tween_in_all_customer. The identical
			// value appears again at step 59, index 58, so the two rows differ only in their
			// names, No and text.
			Rows.Add(new DialogueDataRow("row10", "10", "Emma", "normal", "Tutorial", "dialog_10", "OK|action:tween_in_all_customer", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row11", "11", "Emma", "normal", "Tutorial", "dialog_11", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Step 12 carries tween_in_mails. Step 13, directly after it, is the first row with a
			// non-empty AppearTrigger column.
			Rows.Add(new DialogueDataRow("row12", "12", "Emma", "normal", "Tutorial", "dialog_12", "OK|action:tween_in_mails", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Columns are told apart only by position. In the order listed above the Add calls,
			// Button_2, Arrow and ForceClickObject stay empty, swiped_item sits in AppearTrigger,
			// and HideTrigger is still empty. Dropping or adding one empty string would silently
			// move swiped_item into a neighbouring column.
			Rows.Add(new DialogueDataRow("row13", "13", "Emma", "normal", "Tutorial", "dialog_13", "OK", "", "", "", "swiped_item", "", "0,0", "FALSE", "FALSE", ""));
			// Same layout as step 13 with letter_opened in AppearTrigger. Steps 13 and 14 both
			// keep a plain OK button, so the actions around them come from steps 12 and 15.
			Rows.Add(new DialogueDataRow("row14", "14", "Emma", "normal", "Tutorial", "dialog_14", "OK", "", "", "", "letter_opened", "", "0,0", "FALSE", "FALSE", ""));
			// Step 15 carries slide_in_photo and has no trigger of its own, while the two steps
			// after it both name slide_completed in AppearTrigger.
			Rows.Add(new DialogueDataRow("row15", "15", "Emma", "normal", "Tutorial", "dialog_15", "OK|action:slide_in_photo", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Only steps 16 and 17 combine an action on Button_1 with an AppearTrigger: here
			// slide_out_photo with slide_completed. The trigger and the action sit in separate
			// columns, and nothing in the row itself orders the two.
			Rows.Add(new DialogueDataRow("row16", "16", "Emma", "normal", "Tutorial", "dialog_16", "OK|action:slide_out_photo", "", "", "", "slide_completed", "", "0,0", "FALSE", "FALSE", ""));
			// Step 17 repeats the slide_completed trigger of step 16 and carries show_travel_anim.
			// From step 18 the rows return to the plain shape, so trigger columns are filled only
			// at steps 13, 14, 16 and 17.
			Rows.Add(new DialogueDataRow("row17", "17", "Emma", "normal", "Tutorial", "dialog_17", "OK|action:show_travel_anim", "", "", "", "slide_completed", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row18", "18", "Emma", "normal", "Tutorial", "dialog_18", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row19", "19", "Emma", "normal", "Tutorial", "dialog_19", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row20", "20", "Emma", "normal", "Tutorial", "dialog_20", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row21", "21", "Emma", "normal", "Tutorial", "dialog_21", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row22", "22", "Emma", "normal", "Tutorial", "dialog_22", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row23", "23", "Emma", "normal", "Tutorial", "dialog_23", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row24", "24", "Emma", "normal", "Tutorial", "dialog_24", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row25", "25", "Emma", "normal", "Tutorial", "dialog_25", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row26", "26", "Emma", "normal", "Tutorial", "dialog_26", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row27", "27", "Emma", "normal", "Tutorial", "dialog_27", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row28", "28", "Emma", "normal", "Tutorial", "dialog_28", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row29", "29", "Emma", "normal", "Tutorial", "dialog_29", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row30", "30", "Emma", "normal", "Tutorial", "dialog_30", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row31", "31", "Emma", "normal", "Tutorial", "dialog_31", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row32", "32", "Emma", "normal", "Tutorial", "dialog_32", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row33", "33", "Emma", "normal", "Tutorial", "dialog_33", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row34", "34", "Emma", "normal", "Tutorial", "dialog_34", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row35", "35", "Emma", "normal", "Tutorial", "dialog_35", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row36", "36", "Emma", "normal", "Tutorial", "dialog_36", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row37", "37", "Emma", "normal", "Tutorial", "dialog_37", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row38", "38", "Emma", "normal", "Tutorial", "dialog_38", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row39", "39", "Emma", "normal", "Tutorial", "dialog_39", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row40", "40", "Emma", "normal", "Tutorial", "dialog_40", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row41", "41", "Emma", "normal", "Tutorial", "dialog_41", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row42", "42", "Emma", "normal", "Tutorial", "dialog_42", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row43", "43", "Emma", "normal", "Tutorial", "dialog_43", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row44", "44", "Emma", "normal", "Tutorial", "dialog_44", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row45", "45", "Emma", "normal", "Tutorial", "dialog_45", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Step 46 carries load_level_select. As a lookup example, GetRow(rowIds.row46) casts
			// to 45 and returns this row, the 46th Add call.
			Rows.Add(new DialogueDataRow("row46", "46", "Emma", "normal", "Tutorial", "dialog_46", "OK|action:load_level_select", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row47", "47", "Emma", "normal", "Tutorial", "dialog_47", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row48", "48", "Emma", "normal", "Tutorial", "dialog_48", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row49", "49", "Emma", "normal", "Tutorial", "dialog_49", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row50", "50", "Emma", "normal", "Tutorial", "dialog_50", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row51", "51", "Emma", "normal", "Tutorial", "dialog_51", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row52", "52", "Emma", "normal", "Tutorial", "dialog_52", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row53", "53", "Emma", "normal", "Tutorial", "dialog_53", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row54", "54", "Emma", "normal", "Tutorial", "dialog_54", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Step 55 carries give_7_days_gem, an action name that occurs in no other row of the
			// table.
			Rows.Add(new DialogueDataRow("row55", "55", "Emma", "normal", "Tutorial", "dialog_55", "OK|action:give_7_days_gem", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row56", "56", "Emma", "normal", "Tutorial", "dialog_56", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row57", "57", "Emma", "normal", "Tutorial", "dialog_57", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row58", "58", "Emma", "normal", "Tutorial", "dialog_58", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Second row with tween_in_all_customer, the same Button_1 value as step 10, four
			// steps after the give_7_days_gem row.
			Rows.Add(new DialogueDataRow("row59", "59", "Emma", "normal", "Tutorial", "dialog_59", "OK|action:tween_in_all_customer", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row60", "60", "Emma", "normal", "Tutorial", "dialog_60", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row61", "61", "Emma", "normal", "Tutorial", "dialog_61", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row62", "62", "Emma", "normal", "Tutorial", "dialog_62", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row63", "63", "Emma", "normal", "Tutorial", "dialog_63", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row64", "64", "Emma", "normal", "Tutorial", "dialog_64", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row65", "65", "Emma", "normal", "Tutorial", "dialog_65", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row66", "66", "Emma", "normal", "Tutorial", "dialog_66", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row67", "67", "Emma", "normal", "Tutorial", "dialog_67", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row68", "68", "Emma", "normal", "Tutorial", "dialog_68", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row69", "69", "Emma", "normal", "Tutorial", "dialog_69", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row70", "70", "Emma", "normal", "Tutorial", "dialog_70", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row71", "71", "Emma", "normal", "Tutorial", "dialog_71", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row72", "72", "Emma", "normal", "Tutorial", "dialog_72", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row73", "73", "Emma", "normal", "Tutorial", "dialog_73", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row74", "74", "Emma", "normal", "Tutorial", "dialog_74", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row75", "75", "Emma", "normal", "Tutorial", "dialog_75", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row76", "76", "Emma", "normal", "Tutorial", "dialog_76", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row77", "77", "Emma", "normal", "Tutorial", "dialog_77", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row78", "78", "Emma", "normal", "Tutorial", "dialog_78", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row79", "79", "Emma", "normal", "Tutorial", "dialog_79", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row80", "80", "Emma", "normal", "Tutorial", "dialog_80", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row81", "81", "Emma", "normal", "Tutorial", "dialog_81", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row82", "82", "Emma", "normal", "Tutorial", "dialog_82", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row83", "83", "Emma", "normal", "Tutorial", "dialog_83", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row84", "84", "Emma", "normal", "Tutorial", "dialog_84", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row85", "85", "Emma", "normal", "Tutorial", "dialog_85", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row86", "86", "Emma", "normal", "Tutorial", "dialog_86", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row87", "87", "Emma", "normal", "Tutorial", "dialog_87", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row88", "88", "Emma", "normal", "Tutorial", "dialog_88", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row89", "89", "Emma", "normal", "Tutorial", "dialog_89", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row90", "90", "Emma", "normal", "Tutorial", "dialog_90", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row91", "91", "Emma", "normal", "Tutorial", "dialog_91", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row92", "92", "Emma", "normal", "Tutorial", "dialog_92", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row93", "93", "Emma", "normal", "Tutorial", "dialog_93", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row94", "94", "Emma", "normal", "Tutorial", "dialog_94", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row95", "95", "Emma", "normal", "Tutorial", "dialog_95", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row96", "96", "Emma", "normal", "Tutorial", "dialog_96", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row97", "97", "Emma", "normal", "Tutorial", "dialog_97", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row98", "98", "Emma", "normal", "Tutorial", "dialog_98", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row99", "99", "Emma", "normal", "Tutorial", "dialog_99", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Step 100 sits at index 99. Nothing in the row values ties it to that index, so the
			// name, the No string and the dialog_ number have to be kept equal to the position by
			// hand whenever rows are inserted or removed.
			Rows.Add(new DialogueDataRow("row100", "100", "Emma", "normal", "Tutorial", "dialog_100", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row101", "101", "Emma", "normal", "Tutorial", "dialog_101", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row102", "102", "Emma", "normal", "Tutorial", "dialog_102", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row103", "103", "Emma", "normal", "Tutorial", "dialog_103", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row104", "104", "Emma", "normal", "Tutorial", "dialog_104", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row105", "105", "Emma", "normal", "Tutorial", "dialog_105", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row106", "106", "Emma", "normal", "Tutorial", "dialog_106", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row107", "107", "Emma", "normal", "Tutorial", "dialog_107", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row108", "108", "Emma", "normal", "Tutorial", "dialog_108", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row109", "109", "Emma", "normal", "Tutorial", "dialog_109", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row110", "110", "Emma", "normal", "Tutorial", "dialog_110", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row111", "111", "Emma", "normal", "Tutorial", "dialog_111", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row112", "112", "Emma", "normal", "Tutorial", "dialog_112", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row113", "113", "Emma", "normal", "Tutorial", "dialog_113", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row114", "114", "Emma", "normal", "Tutorial", "dialog_114", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row115", "115", "Emma", "normal", "Tutorial", "dialog_115", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row116", "116", "Emma", "normal", "Tutorial", "dialog_116", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row117", "117", "Emma", "normal", "Tutorial", "dialog_117", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row118", "118", "Emma", "normal", "Tutorial", "dialog_118", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row119", "119", "Emma", "normal", "Tutorial", "dialog_119", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row120", "120", "Emma", "normal", "Tutorial", "dialog_120", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row121", "121", "Emma", "normal", "Tutorial", "dialog_121", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row122", "122", "Emma", "normal", "Tutorial", "dialog_122", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row123", "123", "Emma", "normal", "Tutorial", "dialog_123", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row124", "124", "Emma", "normal", "Tutorial", "dialog_124", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row125", "125", "Emma", "normal", "Tutorial", "dialog_125", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row126", "126", "Emma", "normal", "Tutorial", "dialog_126", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row127", "127", "Emma", "normal", "Tutorial", "dialog_127", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row128", "128", "Emma", "normal", "Tutorial", "dialog_128", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row129", "129", "Emma", "normal", "Tutorial", "dialog_129", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row130", "130", "Emma", "normal", "Tutorial", "dialog_130", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row131", "131", "Emma", "normal", "Tutorial", "dialog_131", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Step 132 carries show_change_name, the only action between step 59 and step 175.
			Rows.Add(new DialogueDataRow("row132", "132", "Emma", "normal", "Tutorial", "dialog_132", "OK|action:show_change_name", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row133", "133", "Emma", "normal", "Tutorial", "dialog_133", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row134", "134", "Emma", "normal", "Tutorial", "dialog_134", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row135", "135", "Emma", "normal", "Tutorial", "dialog_135", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row136", "136", "Emma", "normal", "Tutorial", "dialog_136", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row137", "137", "Emma", "normal", "Tutorial", "dialog_137", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row138", "138", "Emma", "normal", "Tutorial", "dialog_138", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row139", "139", "Emma", "normal", "Tutorial", "dialog_139", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row140", "140", "Emma", "normal", "Tutorial", "dialog_140", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row141", "141", "Emma", "normal", "Tutorial", "dialog_141", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row142", "142", "Emma", "normal", "Tutorial", "dialog_142", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row143", "143", "Emma", "normal", "Tutorial", "dialog_143", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row144", "144", "Emma", "normal", "Tutorial", "dialog_144", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row145", "145", "Emma", "normal", "Tutorial", "dialog_145", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row146", "146", "Emma", "normal", "Tutorial", "dialog_146", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row147", "147", "Emma", "normal", "Tutorial", "dialog_147", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row148", "148", "Emma", "normal", "Tutorial", "dialog_148", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row149", "149", "Emma", "normal", "Tutorial", "dialog_149", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row150", "150", "Emma", "normal", "Tutorial", "dialog_150", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row151", "151", "Emma", "normal", "Tutorial", "dialog_151", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row152", "152", "Emma", "normal", "Tutorial", "dialog_152", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row153", "153", "Emma", "normal", "Tutorial", "dialog_153", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row154", "154", "Emma", "normal", "Tutorial", "dialog_154", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row155", "155", "Emma", "normal", "Tutorial", "dialog_155", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row156", "156", "Emma", "normal", "Tutorial", "dialog_156", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row157", "157", "Emma", "normal", "Tutorial", "dialog_157", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row158", "158", "Emma", "normal", "Tutorial", "dialog_158", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row159", "159", "Emma", "normal", "Tutorial", "dialog_159", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row160", "160", "Emma", "normal", "Tutorial", "dialog_160", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row161", "161", "Emma", "normal", "Tutorial", "dialog_161", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row162", "162", "Emma", "normal", "Tutorial", "dialog_162", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row163", "163", "Emma", "normal", "Tutorial", "dialog_163", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row164", "164", "Emma", "normal", "Tutorial", "dialog_164", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row165", "165", "Emma", "normal", "Tutorial", "dialog_165", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row166", "166", "Emma", "normal", "Tutorial", "dialog_166", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row167", "167", "Emma", "normal", "Tutorial", "dialog_167", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row168", "168", "Emma", "normal", "Tutorial", "dialog_168", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row169", "169", "Emma", "normal", "Tutorial", "dialog_169", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row170", "170", "Emma", "normal", "Tutorial", "dialog_170", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row171", "171", "Emma", "normal", "Tutorial", "dialog_171", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row172", "172", "Emma", "normal", "Tutorial", "dialog_172", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row173", "173", "Emma", "normal", "Tutorial", "dialog_173", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row174", "174", "Emma", "normal", "Tutorial", "dialog_174", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Step 175 carries resume_timer. It is the last action in the table; no row after it
			// has anything but the plain OK label on Button_1.
			Rows.Add(new DialogueDataRow("row175", "175", "Emma", "normal", "Tutorial", "dialog_175", "OK|action:resume_timer", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// From here to step 259 every row has the plain shape. The rows differ only in the row
			// name, the No string and the dialog_ number, and all three follow the step number.
			Rows.Add(new DialogueDataRow("row176", "176", "Emma", "normal", "Tutorial", "dialog_176", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row177", "177", "Emma", "normal", "Tutorial", "dialog_177", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row178", "178", "Emma", "normal", "Tutorial", "dialog_178", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row179", "179", "Emma", "normal", "Tutorial", "dialog_179", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row180", "180", "Emma", "normal", "Tutorial", "dialog_180", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row181", "181", "Emma", "normal", "Tutorial", "dialog_181", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row182", "182", "Emma", "normal", "Tutorial", "dialog_182", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row183", "183", "Emma", "normal", "Tutorial", "dialog_183", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row184", "184", "Emma", "normal", "Tutorial", "dialog_184", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row185", "185", "Emma", "normal", "Tutorial", "dialog_185", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row186", "186", "Emma", "normal", "Tutorial", "dialog_186", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row187", "187", "Emma", "normal", "Tutorial", "dialog_187", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row188", "188", "Emma", "normal", "Tutorial", "dialog_188", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row189", "189", "Emma", "normal", "Tutorial", "dialog_189", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row190", "190", "Emma", "normal", "Tutorial", "dialog_190", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row191", "191", "Emma", "normal", "Tutorial", "dialog_191", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row192", "192", "Emma", "normal", "Tutorial", "dialog_192", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row193", "193", "Emma", "normal", "Tutorial", "dialog_193", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row194", "194", "Emma", "normal", "Tutorial", "dialog_194", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row195", "195", "Emma", "normal", "Tutorial", "dialog_195", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row196", "196", "Emma", "normal", "Tutorial", "dialog_196", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row197", "197", "Emma", "normal", "Tutorial", "dialog_197", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row198", "198", "Emma", "normal", "Tutorial", "dialog_198", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row199", "199", "Emma", "normal", "Tutorial", "dialog_199", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row200", "200", "Emma", "normal", "Tutorial", "dialog_200", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row201", "201", "Emma", "normal", "Tutorial", "dialog_201", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row202", "202", "Emma", "normal", "Tutorial", "dialog_202", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row203", "203", "Emma", "normal", "Tutorial", "dialog_203", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row204", "204", "Emma", "normal", "Tutorial", "dialog_204", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row205", "205", "Emma", "normal", "Tutorial", "dialog_205", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row206", "206", "Emma", "normal", "Tutorial", "dialog_206", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row207", "207", "Emma", "normal", "Tutorial", "dialog_207", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row208", "208", "Emma", "normal", "Tutorial", "dialog_208", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row209", "209", "Emma", "normal", "Tutorial", "dialog_209", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row210", "210", "Emma", "normal", "Tutorial", "dialog_210", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row211", "211", "Emma", "normal", "Tutorial", "dialog_211", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row212", "212", "Emma", "normal", "Tutorial", "dialog_212", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row213", "213", "Emma", "normal", "Tutorial", "dialog_213", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row214", "214", "Emma", "normal", "Tutorial", "dialog_214", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row215", "215", "Emma", "normal", "Tutorial", "dialog_215", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row216", "216", "Emma", "normal", "Tutorial", "dialog_216", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// Position and the two flags are passed as strings: Position as the text 0,0 and
			// AboveWindow and FlipDisplay as the upper-case text FALSE. Every row in the table
			// uses these same three values.
			Rows.Add(new DialogueDataRow("row217", "217", "Emma", "normal", "Tutorial", "dialog_217", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row218", "218", "Emma", "normal", "Tutorial", "dialog_218", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row219", "219", "Emma", "normal", "Tutorial", "dialog_219", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row220", "220", "Emma", "normal", "Tutorial", "dialog_220", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row221", "221", "Emma", "normal", "Tutorial", "dialog_221", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row222", "222", "Emma", "normal", "Tutorial", "dialog_222", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row223", "223", "Emma", "normal", "Tutorial", "dialog_223", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row224", "224", "Emma", "normal", "Tutorial", "dialog_224", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row225", "225", "Emma", "normal", "Tutorial", "dialog_225", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row226", "226", "Emma", "normal", "Tutorial", "dialog_226", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row227", "227", "Emma", "normal", "Tutorial", "dialog_227", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row228", "228", "Emma", "normal", "Tutorial", "dialog_228", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row229", "229", "Emma", "normal", "Tutorial", "dialog_229", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row230", "230", "Emma", "normal", "Tutorial", "dialog_230", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row231", "231", "Emma", "normal", "Tutorial", "dialog_231", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row232", "232", "Emma", "normal", "Tutorial", "dialog_232", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row233", "233", "Emma", "normal", "Tutorial", "dialog_233", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row234", "234", "Emma", "normal", "Tutorial", "dialog_234", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row235", "235", "Emma", "normal", "Tutorial", "dialog_235", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row236", "236", "Emma", "normal", "Tutorial", "dialog_236", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row237", "237", "Emma", "normal", "Tutorial", "dialog_237", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row238", "238", "Emma", "normal", "Tutorial", "dialog_238", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row239", "239", "Emma", "normal", "Tutorial", "dialog_239", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row240", "240", "Emma", "normal", "Tutorial", "dialog_240", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row241", "241", "Emma", "normal", "Tutorial", "dialog_241", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row242", "242", "Emma", "normal", "Tutorial", "dialog_242", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row243", "243", "Emma", "normal", "Tutorial", "dialog_243", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row244", "244", "Emma", "normal", "Tutorial", "dialog_244", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row245", "245", "Emma", "normal", "Tutorial", "dialog_245", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row246", "246", "Emma", "normal", "Tutorial", "dialog_246", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row247", "247", "Emma", "normal", "Tutorial", "dialog_247", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row248", "248", "Emma", "normal", "Tutorial", "dialog_248", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row249", "249", "Emma", "normal", "Tutorial", "dialog_249", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row250", "250", "Emma", "normal", "Tutorial", "dialog_250", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row251", "251", "Emma", "normal", "Tutorial", "dialog_251", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row252", "252", "Emma", "normal", "Tutorial", "dialog_252", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row253", "253", "Emma", "normal", "Tutorial", "dialog_253", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row254", "254", "Emma", "normal", "Tutorial", "dialog_254", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row255", "255", "Emma", "normal", "Tutorial", "dialog_255", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row256", "256", "Emma", "normal", "Tutorial", "dialog_256", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row257", "257", "Emma", "normal", "Tutorial", "dialog_257", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			Rows.Add(new DialogueDataRow("row258", "258", "Emma", "normal", "Tutorial", "dialog_258", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
			// The last Add call leaves Rows with 259 entries, the same count as rowNames and
			// rowIds. A new step has to go here at the end, together with a new last member of
			// rowIds and a new last entry of rowNames, to keep all three aligned. Inserting it in
			// the middle renumbers every later row.
			Rows.Add(new DialogueDataRow("row259", "259", "Emma", "normal", "Tutorial", "dialog_259", "OK", "", "", "", "", "", "0,0", "FALSE", "FALSE", ""));
		}

		/// <summary>
		/// Returns the row as IGoogle2uRow for callers that only hold a name. Worked path: "row46"
		/// parses to rowIds.row46, whose int value 45 indexes the 46th Add call. This Enum.Parse
		/// overload is case-sensitive, so "Row46" is not found.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			// Stays null when parsing or indexing throws an ArgumentException, so null is the
			// failure result callers must check for.
			IGoogle2uRow retRow = null;
			try
			{
				// Enum.Parse also accepts a numeric string: "5" yields the value 5 and so Rows[5],
				// which is step 6, not step 5. A number outside 0 to 258 parses to an undefined
				// rowIds value, and the list indexer then throws ArgumentOutOfRangeException. That
				// derives from ArgumentException and lands in the catch below, as does the
				// ArgumentNullException thrown for a null name.
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				// Logs and swallows the error. For a null argument the concatenation contributes
				// an empty string before the message. The same text is logged when the argument
				// parsed as a number but no row sits at that index.
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			// Either the row object held in Rows itself or null.
			return retRow;
		}

		/// <summary>
		/// There is no try block here: the enum value is cast and used as the index as is. An
		/// undefined value such as (rowIds)259 therefore throws ArgumentOutOfRangeException to the
		/// caller, instead of logging and returning null as the string overload does.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			// rowIds.row1 gives index 0, the row whose No is 1.
			return Rows[(int)in_RowID];
		}

		/// <summary>
		/// Same lookup as GetGenRow(rowIds), but typed as DialogueDataRow so callers reach its
		/// columns without a cast. The result is the object stored in Rows, so any change made to
		/// it through this reference is seen by every later lookup of that step.
		/// </summary>
		public DialogueDataRow GetRow(rowIds in_RowID)
		{
			return Rows[(int)in_RowID];
		}

		/// <summary>
		/// Mirrors GetGenRow(string) step for step, with the same parse, index, catch and null
		/// result, returning only the concrete row type. A change to the error handling of one
		/// string overload has to be repeated in the other to keep them behaving alike.
		/// </summary>
		public DialogueDataRow GetRow(string in_RowString)
		{
			DialogueDataRow retRow = null;
			try
			{
				// Example: "row259" parses to 258, the last valid index. "row260" is not a member
				// name, so Enum.Parse throws ArgumentException and the method logs and returns
				// null.
				retRow = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				// Same message as the other string overload, so the log does not show which of the
				// two was called.
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			// Null after a logged failure; otherwise the shared row from Rows.
			return retRow;
		}

		/// <summary>
		/// The table is built on the first read of Instance, once.
		/// </summary>
		public static DialogueData Instance { get { return NestedDialogueData.instance; } }

		/// <summary>
		/// Holder for the lazily built table. Its type initializer runs when instance is first
		/// touched, which happens through Instance. The runtime runs a type initializer only once,
		/// even when several threads read Instance at the same time, so no lock is needed.
		/// </summary>
		private class NestedDialogueData
		{
			/// <summary>
			/// The explicit static constructor, though empty, keeps the compiler from marking the
			/// class beforefieldinit. That stops the runtime from building the table before
			/// instance is first accessed; without it the instance could be created at an earlier
			/// point of the runtime's choosing.
			/// </summary>
			static NestedDialogueData() {}
			/// <summary>
			/// Calls the private DialogueData constructor, which the nested class can reach as a
			/// member of DialogueData. If that constructor threw, the type initializer would fail,
			/// and every later read of Instance would throw TypeInitializationException rather than
			/// try again.
			/// </summary>
			internal static readonly DialogueData instance = new DialogueData();
		}
	}
}
