/*
 * Fills a lead list with cards showing name, e-mail, phone, mobile and stage. The field labels
 * come from the lead configuration when set and fall back to TZ texts otherwise. In Kanban mode
 * each card shows the item's UltimaAtualizacao in its own area, and another area is shown
 * otherwise. Cards with stage id -2 are faded. When LeadBO reports the stage as overdue, the card
 * takes the lead's overdue color with light text; otherwise it is white with dark text. Rows are
 * recycled, so every look-changing property is set in both branches.
 */
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container.Lead;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.com.pelnedex.crm.activities.lead;
using com.pelnedex.crm.utils;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace com.pelnedex.crm.adapters.lead
{
    class LeadListagemAdapter : ArrayAdapter<ContainerCadastroLeadListagem>
    {

        LeadListagemActivity context;
        /// <summary>
        /// Dereferenced on every GetView call for the three label overrides, so it must not be
        /// null.
        /// </summary>
        ConfiguradorLead config { get; set; }

        List<ContainerCadastroLeadListagem> itens { get; set; }
        /// <summary>
        /// Fixed at construction; decides which of the two update areas each card shows.
        /// </summary>
        private bool Kanban { get; set; }

        public LeadListagemAdapter(LeadListagemActivity context, List<ContainerCadastroLeadListagem> list, ConfiguradorLead _config, bool Kanban = false) : base(context, global::Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.config = _config;
            this.Kanban = Kanban;
        }

        /// <summary>
        /// Count and GetView read itens only, so new leads must be appended there as well as to the
        /// base adapter.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<ContainerCadastroLeadListagem>());
        }

        public override int Count
        {
            get
            {
                return itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            // A recycled row is reused when the list passes one, and a row is inflated only when
            // convertView is null. Because of this, every visibility, alpha, background, color and
            // text below is set on every call, so a row never keeps the look of the lead it showed
            // before.
            convertView = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.LeadCadastroLeadListage, null, false);

            var areaCartao = convertView.FindViewById<TableRow>(Resource.Id.areaCartao);

            var nome = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageEtapaContatoItemNomeID);
            var nomeText = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageEtapaContatoText);
            var email = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageEtapaTelephoneItemEmailID);
            var emailText = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageEtapaTelephoneTextE);
            var telefone = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageEtapaTelephoneItemTelefoneID);
            var celular = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageEtapaTelephoneItemCelularID);
            var telefoneText = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageEtapaTelephoneTextT);
            var celularText = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageEtapaTelephoneTextC);
            var etapa = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageItemEtapaComplementoPorcentagemID);
            var informacoes = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageItemEtapaComplementoStepID);
            var AreaAtualizacaoID = convertView.FindViewById<TableRow>(Resource.Id.leadCadastroLeadListageKanbanTempoAreaID);
            var AreaSemAtualizacaoID = convertView.FindViewById<TableRow>(Resource.Id.leadCadastroLeadListageSemAtualizacaoID);
            var Atualizacao = convertView.FindViewById<TextView>(Resource.Id.leadCadastroLeadListageKanbanTempoText);

            // Both areas are set explicitly in each branch so that a recycled card switches
            // cleanly between modes.
            if (Kanban)
            {
                AreaSemAtualizacaoID.Visibility = ViewStates.Gone;
                AreaAtualizacaoID.Visibility = ViewStates.Visible;
                Atualizacao.Text = item.UltimaAtualizacao;
            }
            else
            {
                AreaAtualizacaoID.Visibility = ViewStates.Gone;
                AreaSemAtualizacaoID.Visibility = ViewStates.Visible;
            }

            // A null or empty configured label falls back to the TZ default. For example, an
            // EmailNomenclatura of "" gives TZ.TXT_EMAIL(), while a non-empty value is shown as
            // is.
            emailText.Text = config.EmailNomenclatura != null && config.EmailNomenclatura != string.Empty ? config.EmailNomenclatura : TZ.TXT_EMAIL();
            telefoneText.Text = config.TelefoneNomenclatura != null && config.TelefoneNomenclatura != string.Empty ? config.TelefoneNomenclatura : TZ.TXT_TELEFONE();
            celularText.Text = config.CelularNomenclatura != null && config.CelularNomenclatura != string.Empty ? config.CelularNomenclatura : TZ.TXT_CELULAR();

            // Stage id -2 draws the card at 60% opacity. Every other stage resets it to full
            // opacity, which is needed because the recycled row may have shown a -2 lead.
            if (item.IDEtapaLead == -2)
            {
                areaCartao.Alpha = 0.6f;
            }
            else
            {
                areaCartao.Alpha = 1;
            }

            // A new LeadBO is created for each row to check the lead's stage. When
            // VerificaEtapaVencida returns true, the card gets a rounded rectangle filled with the
            // lead's CorPadraoEtapaVencida and a C007AFF border, with all texts in cf4f5fb.
            // Color.ParseColor throws if that color string cannot be parsed.
            if (new LeadBO().VerificaEtapaVencida(item.LeadEntidade))
            {
                GradientDrawable gdEtapa = new GradientDrawable();
                gdEtapa.SetShape(ShapeType.Rectangle);
                gdEtapa.SetCornerRadius(DroidUtils.ToPixels(8.0f));
                gdEtapa.SetStroke(DroidUtils.ToPixels(1.5f), new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.C007AFF)));
                gdEtapa.SetColor(Color.ParseColor(item.LeadEntidade.CorPadraoEtapaVencida));
                areaCartao.Background = gdEtapa;
                nome.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                email.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                telefone.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                celular.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                etapa.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                Atualizacao.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                emailText.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                nomeText.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                celularText.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                telefoneText.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
                informacoes.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.cf4f5fb)));
            }
            else
            {
                // The default card is a rounded rectangle with a white fill and a c979797 border,
                // and all texts are c36455e. It is rebuilt on each call so that a recycled overdue
                // card loses its colors.
                GradientDrawable gdEtapa = new GradientDrawable();
                gdEtapa.SetShape(ShapeType.Rectangle);
                gdEtapa.SetCornerRadius(DroidUtils.ToPixels(8));
                gdEtapa.SetStroke(DroidUtils.ToPixels(1.5f), new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.c979797)));
                gdEtapa.SetColor(Android.Graphics.Color.White);
                areaCartao.Background = gdEtapa;
                nome.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                email.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                telefone.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                celular.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                etapa.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                Atualizacao.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                emailText.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                nomeText.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                celularText.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                telefoneText.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
                informacoes.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.c36455e)));
            }

            // Values are written on every call, replacing whatever a recycled row displayed.
            nome.Text = item.Nome;
            email.Text = item.Email;
            telefone.Text = item.Telefone;
            celular.Text = item.Celular;
            etapa.Text = item.Etapa;

            return convertView;
        }
    }
}
