/*
 * Binds VinculosPessoais rows to an Android list, where each row holds a Conjuge, a Filho or a
 * ParceiroSocio, and inflates CadastrosComplementaresListVinculoPessoalView for each one. Spouse
 * and child rows show the name, RG, CPF and birth date, while partner rows show the name, role,
 * CPF/CNPJ, entry date and participation. GetView toggles each field together with its caption
 * label. Comparing each row with the previous one places the ovLBL_TipoVinculo header, whose text
 * ExibeTipoVinculosPessoais sets, on the first row and wherever a row carries a kind the previous
 * row lacked. Count and GetView read the items list given to the constructor.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.referencia;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters
{
    public class CadastrosComplementaresVinculoPessoalListViewAdapter : ArrayAdapter<VinculosPessoais>
    {
        /// <summary>
        /// Supplies the LayoutInflater used when the list passes no recycled view.
        /// </summary>
        Activity context;
        public List<VinculosPessoais> items { get; set; }

        NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);

        /// <summary>
        /// The same list goes to the base ArrayAdapter and to items. SimpleListItem1 only reaches
        /// the base, because GetView inflates its own layout.
        /// </summary>
        public CadastrosComplementaresVinculoPessoalListViewAdapter(Activity context, List<VinculosPessoais> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        #region implemented abstract members of BaseAdapter

        /// <summary>
        /// Appends through the base adapter and also to items, which is the list Count and GetView
        /// read.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<VinculosPessoais>());
        }
        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Ids are positions and change when earlier rows are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        private bool GetPermissaoVinculosPessoaisRebanhoPotencial()
        {
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.RebanhoPotencial))
                return true;

            return false;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled view keeps the header, field texts and visibility of its last row, so the
            // branches below set them again.
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CadastrosComplementaresListVinculoPessoalView, null);

            VinculosPessoais item = items[position];

            VinculosPessoais prevItem = null;

            if (position > 0)
                prevItem = items[position - 1];

            TextView ovLBL_TipoVinculo = view.FindViewById<TextView>(Resource.Id.ovLBL_TipoVinculo);

            if (prevItem == null)
                ExibeTipoVinculosPessoais(item, view, ovLBL_TipoVinculo);
            else
            {
                // The header is hidden first, then shown again where a kind begins. Example:
                // Conjuge, Filho, Filho, ParceiroSocio gives headers at positions 0, 1 and 3. Rows
                // of one kind must therefore sit together, or a kind will get a header each time
                // it reappears.
                ovLBL_TipoVinculo.Visibility = ViewStates.Gone;

                if (prevItem.Conjuge == null && item.Conjuge != null)
                    ExibeTipoVinculosPessoais(item, view, ovLBL_TipoVinculo);

                if (prevItem.Filho == null && item.Filho != null)
                    ExibeTipoVinculosPessoais(item, view, ovLBL_TipoVinculo);

                if (prevItem.ParceiroSocio == null && item.ParceiroSocio != null)
                    ExibeTipoVinculosPessoais(item, view, ovLBL_TipoVinculo);
            }

            TextView ovLBL_Nome = view.FindViewById<TextView>(Resource.Id.ovLBL_Nome);
            TextView ovLBL_RG = view.FindViewById<TextView>(Resource.Id.ovLBL_RG);
            TextView ovLBL_Cargo = view.FindViewById<TextView>(Resource.Id.ovLBL_Cargo);
            TextView ovLBL_DataEntrada = view.FindViewById<TextView>(Resource.Id.ovLBL_DataEntrada);
            TextView ovLBL_CPF = view.FindViewById<TextView>(Resource.Id.ovLBL_CPF);
            TextView ovLBL_DataNascimento = view.FindViewById<TextView>(Resource.Id.ovLBL_DataNascimento);
            TextView ovLBL_Participacao = view.FindViewById<TextView>(Resource.Id.ovLBL_Participacao);
            // Each caption label is toggled together with the field it belongs to: 1 with RG, 3
            // with birth date, 1_2 with entry date, 2_2 with participation and 1_2_2 with role.
            TextView txtRG = view.FindViewById<TextView>(Resource.Id.ovLBL_1);
            TextView txtDataNascimento = view.FindViewById<TextView>(Resource.Id.ovLBL_3);
            TextView txtDataEntrada = view.FindViewById<TextView>(Resource.Id.ovLBL_1_2);
            TextView txtParticipacao = view.FindViewById<TextView>(Resource.Id.ovLBL_2_2);
            TextView txtCargo = view.FindViewById<TextView>(Resource.Id.ovLBL_1_2_2);
            // Spouse rows show the RG and birth-date group and hide the partner group. An empty or
            // null RG or CPF, and a birth date with no value, are shown as N/D.
            if (item.Conjuge != null)
            {
                ovLBL_Nome.Text = item.Conjuge.nome;
                ovLBL_RG.Text = string.IsNullOrEmpty(item.Conjuge.rg) ? "N/D" : item.Conjuge.rg;
                ovLBL_CPF.Text = string.IsNullOrEmpty(item.Conjuge.cpf) ? "N/D" : item.Conjuge.cpf;
                ovLBL_DataNascimento.Text = !item.Conjuge.dataNascimento.HasValue ? "N/D" : item.Conjuge.dataNascimento.Value.ToString("dd/MM/yyyy");
                ovLBL_RG.Visibility = ViewStates.Visible;
                ovLBL_DataNascimento.Visibility = ViewStates.Visible;
                txtRG.Visibility = ViewStates.Visible;
                txtDataNascimento.Visibility = ViewStates.Visible;
                ovLBL_Cargo.Visibility = ViewStates.Gone;
                ovLBL_DataEntrada.Visibility = ViewStates.Gone;
                ovLBL_Participacao.Visibility = ViewStates.Gone;
                txtDataEntrada.Visibility = ViewStates.Gone;
                txtParticipacao.Visibility = ViewStates.Gone;
                txtCargo.Visibility = ViewStates.Gone;
                ovLBL_Nome.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_RG.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_CPF.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_DataNascimento.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            }

            if (item.Filho != null)
            {
                ovLBL_Nome.Text = item.Filho.nome;
                ovLBL_RG.Text = string.IsNullOrEmpty(item.Filho.rg) ? "N/D" : item.Filho.rg;
                ovLBL_CPF.Text = string.IsNullOrEmpty(item.Filho.cpf) ? "N/D" : item.Filho.cpf;
                // A child's birth date is not nullable here, so it is always formatted, with no
                // N/D fallback.
                ovLBL_DataNascimento.Text = item.Filho.dataNascimento.ToString("dd/MM/yyyy");
                ovLBL_RG.Visibility = ViewStates.Visible;
                ovLBL_DataNascimento.Visibility = ViewStates.Visible;
                txtRG.Visibility = ViewStates.Visible;
                txtDataNascimento.Visibility = ViewStates.Visible;
                ovLBL_Cargo.Visibility = ViewStates.Gone;
                ovLBL_DataEntrada.Visibility = ViewStates.Gone;
                ovLBL_Participacao.Visibility = ViewStates.Gone;
                txtDataEntrada.Visibility = ViewStates.Gone;
                txtParticipacao.Visibility = ViewStates.Gone;
                txtCargo.Visibility = ViewStates.Gone;
                ovLBL_Nome.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_RG.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_CPF.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_DataNascimento.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            }

            // This branch runs last, so its field values win when several parts are set. It hides
            // the RG and birth-date group and shows role, entry date and participation, and the
            // CPF label carries cpfCnpj.
            if (item.ParceiroSocio != null)
            {
                ovLBL_Nome.Text = item.ParceiroSocio.nome;
                ovLBL_Cargo.Text = string.IsNullOrEmpty(item.ParceiroSocio.cargo) ? "N/D" : item.ParceiroSocio.cargo;
                ovLBL_CPF.Text = string.IsNullOrEmpty(item.ParceiroSocio.cpfCnpj) ? "N/D" : item.ParceiroSocio.cpfCnpj;
                ovLBL_DataEntrada.Text = item.ParceiroSocio.dataEntrada.ToString("dd/MM/yyyy");
                // The participation value is turned into text under the current culture and given
                // a percent sign, so a value whose ToString is 25 shows as 25%.
                ovLBL_Participacao.Text = item.ParceiroSocio.participacao.ToString() + "%";
                ovLBL_RG.Visibility = ViewStates.Gone;
                ovLBL_DataNascimento.Visibility = ViewStates.Gone;
                txtRG.Visibility = ViewStates.Gone;
                txtDataNascimento.Visibility = ViewStates.Gone;
                ovLBL_Cargo.Visibility = ViewStates.Visible;
                ovLBL_DataEntrada.Visibility = ViewStates.Visible;
                ovLBL_Participacao.Visibility = ViewStates.Visible;
                txtDataEntrada.Visibility = ViewStates.Visible;
                txtParticipacao.Visibility = ViewStates.Visible;
                txtCargo.Visibility = ViewStates.Visible;
                ovLBL_Nome.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_Cargo.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_CPF.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_DataEntrada.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_Participacao.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            }

            return view;
        }
        #endregion

        /// <summary>
        /// The checks run in order, so a later kind's heading overrides an earlier one, with
        /// ParceiroSocio taking precedence over Filho and Filho over Conjuge.
        /// </summary>
        private void ExibeTipoVinculosPessoais(VinculosPessoais item, View view, TextView ovLBL_TipoVinculo)
        {
            ovLBL_TipoVinculo.Visibility = ViewStates.Visible;

            if (item.Conjuge != null)
            {
                ovLBL_TipoVinculo.Text = TZ.TXT_CONJUGE();
            }
            if (item.Filho != null)
            {
                ovLBL_TipoVinculo.Text = TZ.TXT_FILHOS();
            }
            if (item.ParceiroSocio != null)
            {
                ovLBL_TipoVinculo.Text = TZ.TXT_SOCIO();
            }
        }
    }
}
