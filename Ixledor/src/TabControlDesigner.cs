/*
 * Supplies design-time behaviour for a YaTabControl. Initialize accepts only that control type and
 * subscribes to component removal so a deleted selected tab is deselected. Verbs offer adding and
 * removing tab pages, and both go through the designer host. WndProc handles mouse clicks in the
 * designer to scroll the tab strip or select a tab, and it raises change notifications for the
 * property named by a decoded string so the designer records the new selection. Every message is
 * always passed on to the base designer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using LorriMex.Utilities.UI.Controls;

public sealed class TabControlDesigner : ControlDesigner
{
    private DesignerVerbCollection verbs = null;

    private YaTabControl YatTabControl = null;

    public TabControlDesigner() {}

    public override void Initialize( IComponent c ) {
        YaTabControl yaTabControl = c as YaTabControl;

        // Any other component type is reported through DisplayError, and the method returns before
        // base.Initialize runs, so the control field stays null.
        if( yaTabControl == null ) {
            DisplayError( new ArgumentException( StringDecoder.GetString(-892131503), StringDecoder.GetString(-892131377) ) );
            return;
        }

        base.Initialize( yaTabControl );

        YatTabControl = yaTabControl;

        IComponentChangeService changeService = (IComponentChangeService)GetService( typeof( IComponentChangeService ) );
        if( changeService != null )
        {
            changeService.ComponentRemoved += new ComponentEventHandler( OnComponentRemoved );
        }
    }

    public override DesignerVerbCollection Verbs {
        get {
            // The verb collection is built once and then reused on every later read.
            if (verbs == null) {
                verbs = new DesignerVerbCollection();
                verbs.Add( new DesignerVerb( StringDecoder.GetString(-892131361), new EventHandler( AddNewTabPage ) ) );
                verbs.Add( new DesignerVerb( StringDecoder.GetString(-892131375), new EventHandler( RemoveTabPage ) ) );
            }
            return verbs;
        }
    }

    protected override void WndProc( ref System.Windows.Forms.Message m )
    {
        try
        {
            int x = 0;
            int y = 0;

            if( YatTabControl.Created && m.HWnd == YatTabControl.Handle ) {
                // 0x0201 is the Win32 left-button-down message and 0x0203 is the left-button
                // double-click message.
                switch( m.Msg ) {
                    case 0x0201:
                        int currPage = YatTabControl.SelectedIndex;

                        // The low 16 bits of LParam hold x and the high 16 bits hold y. Shifting
                        // left and then arithmetically right sign-extends the low word. For
                        // example, an LParam of 0x00140032 gives x = 50 and y = 20.
                        x = ((int)m.LParam << 16) >> 16;
                        y = (int)m.LParam >> 16;

                        if( YatTabControl.ScrollButtonStyle == 0 ) {
                            Rectangle bounds = YatTabControl.GetLeftArrowBounds();
                            if( bounds.Contains( x, y ) ) {
                                // A hit on a scroll arrow scrolls by 10 and breaks out of the
                                // switch, so the tab hit-test is skipped.
                                YatTabControl.ScrollTabs(-10);
                                break;
                            }
                        }

                        if( YatTabControl.ScrollButtonStyle == 0 ) {
                            Rectangle bounds = YatTabControl.GetRightArrowBounds();
                            if( bounds.Contains( x, y ) ) {
                                YatTabControl.ScrollTabs(10);
                                break;
                            }
                        }

                        for( int i = 0; i < YatTabControl.Controls.Count; i++ ) {
                            Rectangle bounds = YatTabControl.GetTabBounds( i );
                            if( bounds.Contains( x, y ) ) {
                                YatTabControl.SelectedIndex = i;
                                // The Changing notification must come before Changed. Changed
                                // carries the previous and new indices so the designer can record
                                // the selection change.
                                RaiseComponentChanging( TypeDescriptor.GetProperties( Control )[StringDecoder.GetString(-892131360)] );
                                RaiseComponentChanged( TypeDescriptor.GetProperties( Control )[StringDecoder.GetString(-892131360)], currPage, i );
                                break;
                            }
                        }

                        break;
                    case 0x0203:
                        x = ((int)m.LParam << 16) >> 16;
                        y = (int)m.LParam >> 16;

                        //If the click is on the left arrow button, we move back
                        if( YatTabControl.ScrollButtonStyle == 0 ) {
                            Rectangle bounds = YatTabControl.GetLeftArrowBounds();
                            if( bounds.Contains( x, y ) ) {
                                YatTabControl.ScrollTabs(-10);
                                break;
                            }
                        }

                        if( YatTabControl.ScrollButtonStyle == 0 ) {
                            Rectangle bounds = YatTabControl.GetRightArrowBounds();
                            if( bounds.Contains( x, y ) ) {
                                YatTabControl.ScrollTabs(10);
                                break;
                            }
                        }
                        // A double-click only scrolls and never changes the selected tab.
                        break;
                    default:
                        break;
                }
            }
        }
        finally
        {
            // Runs in finally so the base designer receives every message, even if the handling
            // above throws.
            base.WndProc( ref m );
        }
    }

    /// <summary>
    /// The empty override means the base designer's default action never runs.
    /// </summary>
    public override void DoDefaultAction()
    {
    }

    private void OnComponentRemoved( Object sender, ComponentEventArgs e )
    {
        // This only reacts when the removed component is the currently selected tab. Other
        // removals are ignored.
        if( e.Component == YatTabControl.SelectedTab ) {
            YatTabControl.SelectedTab = null;

            RaiseComponentChanging( TypeDescriptor.GetProperties( Control )[StringDecoder.GetString(-892131444)] );
            RaiseComponentChanged( TypeDescriptor.GetProperties( Control )[StringDecoder.GetString(-892131444)], e.Component, null );
        }
    }

    private void AddNewTabPage( Object sender, EventArgs e ) {
        IDesignerHost dh = (IDesignerHost)GetService( typeof( IDesignerHost ) );

        if( dh != null ) {
            int oldValue = YatTabControl.SelectedIndex;
            String newName = GetNewTabPageName();
            // Creating the page through the designer host sites it with the generated name, which
            // is also used as its caption.
            YaTabPage newTabPage = dh.CreateComponent( typeof( YaTabPage ), newName ) as YaTabPage;
            newTabPage.Text = newName;
            YatTabControl.Controls.Add( newTabPage );
            YatTabControl.SelectedTab = newTabPage;

            RaiseComponentChanging( TypeDescriptor.GetProperties( Control )[StringDecoder.GetString(-892131360)] );
            RaiseComponentChanged( TypeDescriptor.GetProperties( Control )[StringDecoder.GetString(-892131360)], oldValue, YatTabControl.SelectedIndex );
        }
    }

    private void RemoveTabPage( Object sender, EventArgs e ) {
        IDesignerHost dh = (IDesignerHost)GetService( typeof( IDesignerHost ) );

        if( dh != null ) {
            int oldValue = YatTabControl.SelectedIndex;
            // An index of -1 means no tab is selected, so there is nothing to remove.
            if( oldValue > -1 ) {
                YaTabPage page = YatTabControl.SelectedTab;
                YatTabControl.Controls.Remove( page );
                dh.DestroyComponent( page );

                RaiseComponentChanging( TypeDescriptor.GetProperties( Control )[StringDecoder.GetString(-892131360)] );
                // Reports 0 as the new value no matter which tab becomes selected after the
                // removal.
                RaiseComponentChanged( TypeDescriptor.GetProperties( Control )[StringDecoder.GetString(-892131360)], oldValue, 0 );
            }
        }
    }

    private String GetNewTabPageName()
    {
        int i = 1;
        Hashtable existingNames = new Hashtable( YatTabControl.Controls.Count );

        foreach( Control page in YatTabControl.Controls ) {
            existingNames[page.Name] = null;
        }

        // Finds the smallest suffix from 1 upward not already used by a control name. For example,
        // existing names with suffixes 1 and 2 give 3, and a gap at 1 gives 1.
        for( ; existingNames.ContainsKey( StringDecoder.GetString(-892131428) + i ); i++ );

        return StringDecoder.GetString(-892131428) + i;
    }
}
