/*
 * Xamarin.Forms view whose change handler stores its binding context, typed as GameState, in a
 * field.
 */
using manager2020.models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace manager2020.controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectPlayerDialog : ContentView
	{
		GameState gameState;
		public SelectPlayerDialog ()
		{
			InitializeComponent ();
		}

		private void BindingContext_Changed(object sender, EventArgs e) 
		{
			// The as cast gives null when the new context is not a GameState, so gameState may be
			// null.
			gameState = BindingContext as GameState;
		}
	}
}
