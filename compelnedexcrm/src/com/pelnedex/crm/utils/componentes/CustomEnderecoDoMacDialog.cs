using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Net.Wifi;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using System.Net.NetworkInformation;
using static com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// Dialog that lists each active network adapter's hardware address, one per line, with a
    /// button that copies the whole list.
    /// </summary>
    public class CustomEnderecoDoMacDialog : DialogFragment
    {
        ///Referência aos componentes de tela
        private TextView ovTXT_Texto { get; set; }
        private ImageButton ovBTN_Copiar { get; set; }

        Context _context;

        string _titulo;
        EventHandler<DialogClickEventArgs> _evento;
        EventHandler<DialogClickEventArgs> _eventoCancelar;
        View _view;

        /// <summary>
        /// Construtor usado pelo sistema ao recriar o diálogo
        /// </summary>
        public CustomEnderecoDoMacDialog()
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        public CustomEnderecoDoMacDialog(Context context, string titulo, EventHandler<DialogClickEventArgs> evento, EventHandler<DialogClickEventArgs> eventoCancelar)
        {
            _context = context;
            _titulo = titulo;
            _eventoCancelar = eventoCancelar;
            _evento = evento;
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            if (_context == null) _context = Activity;
            LayoutInflater inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
            _view = inflater.Inflate(Resource.Layout.custom_endereco_do_mac_dialog, null);

            ///Atualizando variáveis de referência
            ovTXT_Texto = _view.FindViewById<TextView>(Resource.Id.ovTXT_Texto);
            ovBTN_Copiar = _view.FindViewById<ImageButton>(Resource.Id.ovBTN_Copiar);

            var IPList = new List<string>();

            // Adapters whose address formats to an empty string are left out.
            foreach (var _interface in DroidUtils.GetAdaptadoresDeRedeAtivos())
            {
                var IPiface = DroidUtils.PhysicalAddressToString(_interface.GetPhysicalAddress(), ':');

                if (!string.IsNullOrEmpty(IPiface))
                {
                    // Each line reads "name (type): address", with the address bytes joined by
                    // ':'.
                    IPiface = $"{_interface.Name} ({_interface.NetworkInterfaceType}): {IPiface}";
                    IPList.Add(IPiface);
                }
            }

            // The copy button is shown and its handler attached only when there is at least one
            // address. Otherwise a not-found message replaces the list.
            if(IPList.Count > 0)
            {
                ovBTN_Copiar.Visibility = ViewStates.Visible;
                ovBTN_Copiar.Click += ovBTN_Copiar_Click;
                ovTXT_Texto.SetText(string.Join("\n", IPList), TextView.BufferType.Normal);
            }
            else
            {
                ovBTN_Copiar.Visibility = ViewStates.Gone;
                ovTXT_Texto.SetText(GetString(Resource.String.endereco_nao_encontrado), TextView.BufferType.Normal);
            }
            
            AlertDialog.Builder builder = new AlertDialog.Builder(_context);
            
            builder.SetView(_view);

            // Only a cancel button is set, and it is bound to the caller's cancel handler.
            builder.SetNegativeButton(Resource.String.cancelar, _eventoCancelar);
            
            return builder.Create();
        }

        private void ovBTN_Copiar_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the displayed text as it is, so with several adapters all lines go to the
                // clipboard together. Any failure shows the failure message instead of
                // propagating.
                Plugin.Clipboard.CrossClipboard.Current.SetText(this.ovTXT_Texto.Text);

                DCUtils.MostraMensagem(Resource.String.copiado, DCMessagePosition.Bottom);
            }
            catch
            {
                DCUtils.MostraMensagem(Resource.String.copia_fail, DCMessagePosition.Bottom);
            }

        }
    }
}
