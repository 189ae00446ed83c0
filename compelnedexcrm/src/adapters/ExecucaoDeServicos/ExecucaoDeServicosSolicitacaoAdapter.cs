/*
 * Binds a list of service-execution requests to list rows, one row per request, each coloured by
 * its status. Count and GetView both read ListaSolicitacoes, so that list decides how many rows
 * exist and what each row shows. A row view is inflated once, its child views are cached in a
 * ViewHolder stored in the view's Tag, and recycled views reuse that holder. On every call GetView
 * writes the request's text fields and picks a status colour. That colour fills the top block and
 * outlines the border block.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using CRM;
using CRM.Entidades.container;
using com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Collections;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.ExecucaoDeServicos
{
    /// <summary>
    /// List adapter for service-execution requests; each row is coloured by the request status.
    /// </summary>
    class ExecucaoDeServicosSolicitacaoAdapter : ArrayAdapter<ContainerControleExecucaoDeServicos>
    {
        /// <summary>
        /// The activity supplies the LayoutInflater and the string resources that GetView uses.
        /// </summary>
        ConsultaExecucaoDeServicosActivity context;

        /// <summary>
        /// Holds the same list instance that was passed to the base adapter. Count and GetView
        /// index this list directly.
        /// </summary>
        public List<ContainerControleExecucaoDeServicos> ListaSolicitacoes;

        public ExecucaoDeServicosSolicitacaoAdapter(ConsultaExecucaoDeServicosActivity context, List<ContainerControleExecucaoDeServicos> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.ListaSolicitacoes = list;
        }

        /// <summary>
        /// Returns the adapter's own list, not a copy, so any change a caller makes shows up in the
        /// rows on the next redraw.
        /// </summary>
        public List<ContainerControleExecucaoDeServicos> GetItems()
        {
            return this.ListaSolicitacoes;
        }

        /// <summary>
        /// Only the base adapter receives new items; Count and GetView read ListaSolicitacoes, so
        /// rows added here never appear.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
        }

        public override int Count
        {
            // The list view asks GetView only for positions below this count, so the indexing at
            // the start of GetView stays inside ListaSolicitacoes.
            get { return this.ListaSolicitacoes.Count; }
        }

        public override long GetItemId(int position)
        {
            // The id is just the row position, so it changes whenever items are inserted or
            // removed before that row.
            return position;
        }

        /// <summary>
        /// The holder derives from Java.Lang.Object because View.Tag only accepts a Java object.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Codigo;
            internal TextView ovTXT_DocOrigem;
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_TipoSolicitacao;
            internal TextView ovTXT_Maquinario;
            internal TextView ovTXT_DataHoraInicio;
            internal TextView ovTXT_DataHoraFim;
            internal TextView ovTXT_Situacao;
            internal TextView ovLBL_Parceiro;
            internal LinearLayout ovLL_Top;
            internal LinearLayout ovLL_Borda;
        }
        /// <summary>
        /// Backgrounds and the partner label are built once per inflated view; after that only the
        /// data and colours are updated on recycled rows.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var _Solicitacao = this.ListaSolicitacoes[position];

            ViewHolder viewHolder = null;

            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                // Each newly inflated row gets fresh child views, and the lookups below run once
                // per row view, not once per item.
                convertView = context.LayoutInflater.Inflate(Resource.Layout.ListItemExecucaoDeServicosSolicitacaoListagem, null);

                viewHolder.ovLL_Top = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Top);
                viewHolder.ovLL_Borda = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Borda);

                viewHolder.ovTXT_Codigo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
                viewHolder.ovTXT_DocOrigem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DocOrigem);
                viewHolder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
                viewHolder.ovTXT_TipoSolicitacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_TipoSolicitacao);
                viewHolder.ovTXT_Maquinario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Maquinario);
                viewHolder.ovTXT_DataHoraInicio = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataHoraInicio);
                viewHolder.ovTXT_DataHoraFim = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataHoraFim);
                viewHolder.ovTXT_Situacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Situacao);
                viewHolder.ovLBL_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovLBL_Parceiro);

                // The border and the top block get separate drawables, so one can be coloured or
                // stroked without changing the other.
                GradientDrawable shapeBorda = new GradientDrawable();
                shapeBorda.SetShape(ShapeType.Rectangle);

                // Radii come in x/y pairs for the corners, top-left, top-right, bottom-right,
                // bottom-left, so the top corners get 25 and the bottom corners get 20.
                shapeBorda.SetCornerRadii(new float[] { 25, 25, 25, 25, 20, 20, 20, 20 });
                viewHolder.ovLL_Borda.Background = shapeBorda;

                GradientDrawable shape = new GradientDrawable();
                shape.SetShape(ShapeType.Rectangle);

                // All four corners get the same 25 radius here, unlike the border shape above.
                shape.SetCornerRadii(new float[] { 25, 25, 25, 25, 25, 25, 25, 25 });
                viewHolder.ovLL_Top.Background = shape;

                // The partner label uses the configured producer term from MobileContext, followed
                // by a colon.
                viewHolder.ovLBL_Parceiro.Text = MobileContext.Instance.getNomenclaturaProdutor(context.GetString(Resource.String.txt_parceiro)) + ":";
                // Storing the holder in the Tag lets later calls on a recycled view skip the
                // FindViewById lookups.
                convertView.Tag = viewHolder;
            }
            else
            {
                // The cast expects every recycled view to have been inflated by this method, which
                // is where its Tag was set.
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.ovTXT_Codigo.Text = _Solicitacao.CodigoSolicitacao.ToString();
            // Empty origin document and machine fields show "N/D".
            viewHolder.ovTXT_DocOrigem.Text = string.IsNullOrEmpty(_Solicitacao.OrigemDocumento) ? "N/D" : _Solicitacao.OrigemDocumento;
            viewHolder.ovTXT_Parceiro.Text = _Solicitacao.DescricaoParceiro;
            viewHolder.ovTXT_TipoSolicitacao.Text = _Solicitacao.DescricaoTipoDeSolicitacao;
            viewHolder.ovTXT_Maquinario.Text = string.IsNullOrEmpty(_Solicitacao.DescricaoMaquinario) ? "N/D" : _Solicitacao.DescricaoMaquinario;

            // The format gives a two-digit day and month, a four-digit year, then 24-hour time
            // after " - ", as in "dd/MM/yyyy - HH:mm".
            viewHolder.ovTXT_DataHoraInicio.Text = _Solicitacao.DataHoraInicio.ToString("dd/MM/yyyy - HH:mm");
            viewHolder.ovTXT_DataHoraFim.Text = _Solicitacao.DataHoraFim.ToString("dd/MM/yyyy - HH:mm");
            // The status text is the enum value's description, upper-cased.
            viewHolder.ovTXT_Situacao.Text = _Solicitacao.SituacaoSolicitacao.GetEnumDescription().ToUpper();

            // Statuses with no case, and unknown values, keep white.
            Color cor = Color.White;
            // Each case maps one status to a fixed RGB colour. The same colour is then used for
            // both the fill and the border.
            switch (_Solicitacao.SituacaoSolicitacao)
            {
                case CRM.Entidades.enums.SSSolicitacao_Situacao.Planejado:
                    cor = Color.Rgb(162, 198, 82);
                    break;
                case CRM.Entidades.enums.SSSolicitacao_Situacao.PlanejadoAlterado:
                    cor = Color.Rgb(183, 149, 222);
                    break;
                case CRM.Entidades.enums.SSSolicitacao_Situacao.Enviado:
                    cor = Color.Rgb(41, 128, 185);
                    break;
                case CRM.Entidades.enums.SSSolicitacao_Situacao.Executando:
                    cor = Color.Rgb(248, 222, 115);
                    break;
                case CRM.Entidades.enums.SSSolicitacao_Situacao.NaoRealizado:
                    cor = Color.Rgb(197, 62, 62);
                    break;
                case CRM.Entidades.enums.SSSolicitacao_Situacao.RealizadoParcial:
                    cor = Color.Rgb(232, 156, 48);
                    break;
            }

            (viewHolder.ovLL_Top.Background.Current as GradientDrawable).SetColor(cor); 
            // The border reuses the status colour as a 6 px stroke over a transparent fill, so
            // only the outline is coloured.
            var shapeAtual = (viewHolder.ovLL_Borda.Background.Current as GradientDrawable);
            shapeAtual.SetStroke(6, cor);
            shapeAtual.SetColor(Color.Transparent);

            // The same view comes back whether it was just inflated or recycled, and it always
            // holds the data for this position.
            return convertView;
        }
    }
}
