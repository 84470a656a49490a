/*
 * Filters typing, key presses and pasted text for text boxes that use these handlers, so they take
 * digits and minus signs.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace ZXPToolbox.Views
{
	public partial class CustomResources : ResourceDictionary
	{
		public CustomResources()
		{
		}
		/// <summary>
		/// textbox validation
		/// </summary>
		private void TextBox_PreviewTextInput(object Sender, TextCompositionEventArgs Args)
		{
			// A lone minus sign is let through; other typed text is blocked unless it contains a
			// digit, so "a" is rejected.
			if (Args.Text.Equals("-"))
				return;
			//allow only numbers
			Args.Handled = !Regex.IsMatch(Args.Text, @"[0-9]");
		}

		private void TextBox_PreviewKeyDown(object Sender, KeyEventArgs Args)
		{
			//avoid use of space key.
			Args.Handled = (Args.Key == Key.Space) ? true : false;
		}

		private void TextBoxValue_Pasting(object sender, DataObjectPastingEventArgs Args)
		{
			// Pasted data that is not text is refused.
			if (!Args.DataObject.GetDataPresent(typeof(String)))
			{
				Args.CancelCommand();
				return;
			}

			String Text = (String)Args.DataObject.GetData(typeof(String));
			if (!TextBoxTextAllowed(Text))
			{
				Args.CancelCommand();
				return;
			}
		}

		bool TextBoxTextAllowed(string Text2)
		{
			// Each character must be a digit, control character or '-': "12-3" passes, "1 2"
			// fails, and an empty string passes.
			return Array.TrueForAll<char>(Text2.ToCharArray(), delegate(char c)
			{
				return Char.IsDigit(c)||char.IsControl(c)||c.Equals('-');
			});
		}
	}
}
