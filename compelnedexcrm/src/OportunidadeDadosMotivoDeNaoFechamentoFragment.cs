/*
 * Shows why an opportunity was not closed: the reason text plus one label-over-value row per extra
 * field. OnCreateView inflates the layout once and keeps it in view. PreencheTela then loads the
 * reason data for the host activity's IDOportunidade through VisualizarOportunidadeBO, chooses
 * between the reason row and the no-record row, and passes each field to GenerateDynamicInput,
 * which appends a row to the main table. Completion is reported through callBack: true once the
 * data is shown, false after an error message.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using global::com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using CRM.Entidades.container.VisualizarOportunidade;
using CRM.Regras.regras;
using System;
using System.Threading.Tasks;

namespace com.pelnedex.crm
{
    namespace com.pelnedex.crm.fragments.oportunidade
    {
        public class OportunidadeDadosMotivoDeNaoFechamentoFragment : CRMFragment
        {
            #region Atributos

            /// <summary>
            /// Inflated layout, cached so later OnCreateView calls return the same instance. It
            /// stays null until the first OnCreateView, and every component property below depends
            /// on it.
            /// </summary>
            View view;

            /// <summary>
            /// Host activity taken from the base class's newActivity; the cast throws
            /// InvalidCastException if the fragment is hosted by any other activity type.
            /// </summary>
            ConsultaOportunidadeVisualizarActivity activity => (ConsultaOportunidadeVisualizarActivity)newActivity;

            #endregion


            #region Components

            /// <summary>
            /// Each of these runs FindViewById again on every access instead of storing the widget,
            /// so reading one while view is null throws NullReferenceException.
            /// </summary>
            TableLayout ovTL_Principal => view.FindViewById<TableLayout>(Resource.Id.ovTL_Principal);
            TableRow ovTR_Motivo => view.FindViewById<TableRow>(Resource.Id.ovTR_Motivo);
            TableRow ovTR_NenhumRegistro => view.FindViewById<TableRow>(Resource.Id.ovTR_NenhumRegistro);
            TextView ovTXT_ValorDescricaoMotivo => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorDescricaoMotivo);

            #endregion

            public override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                // Lets this fragment take part in the host activity's options menu.
                HasOptionsMenu = true;
            }

            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                // A recreated view hierarchy gets the first inflated layout back, including any
                // rows already added to it.
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.OportunidadeDadosMotivoDeNaoFechamentoView, container, false);
                }

                return view;
            }

            public async Task PreencheTela(Action<bool> callBack)
            {
                // Before OnCreateView has run nothing is loaded and callBack is never called, so a
                // caller waiting on it gets no signal.
                if (view != null)
                {
                    try
                    {
                        ContainerDadosMotivo containerDadosMotivo = await new VisualizarOportunidadeBO().GetDadosMotivoAsync(activity.IDOportunidade);
                        
                        // When there is no reason, callBack(true) is called before the early
                        // return, so the caller still gets a signal on the empty path.
                        if (containerDadosMotivo == null)
                        {
                            ovTR_NenhumRegistro.Visibility = ViewStates.Visible;
                            ovTR_Motivo.Visibility = ViewStates.Gone;
                            callBack(true);
                            return;
                        }
                        else
                        {
                            ovTR_NenhumRegistro.Visibility = ViewStates.Gone;
                            ovTR_Motivo.Visibility = ViewStates.Visible;

                            ovTXT_ValorDescricaoMotivo.Text = containerDadosMotivo.Motivo;

                            // Each field adds one row, followed directly by one row per entry in
                            // its Filhos. Only this one level of children is walked, and a null
                            // Filhos is skipped.
                            foreach (var item in containerDadosMotivo.ListCampos)
                            {
                                GenerateDynamicInput(item);

                                if (item.Filhos != null)
                                {
                                    foreach (var filho in item.Filhos)
                                        GenerateDynamicInput(filho);
                                }
                            }

                            // The observation row is added only when there are no other fields and
                            // PossuiObservacao is set. With one or more fields, it is not added
                            // here.
                            if (containerDadosMotivo.ListCampos.Count == 0 && containerDadosMotivo.PossuiObservacao)
                            {
                                GenerateDynamicInput(containerDadosMotivo.ItemObservacao);
                            }    
                            
                        }

                        callBack(true);
                        
                    }
                    catch (Exception ex)
                    {
                        // On any failure the message is shown centered and callBack receives
                        // false. Rows added before the failure stay in the table.
                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                        callBack(false);
                    }
                }
            }

            /// <summary>
            /// Gera o layout que fica dentro do laço dos fragments.
            /// </summary>
            /// <param name="item"></param>
            private void GenerateDynamicInput(ItemMotivo item)
            {
                //Adiciona uma linha do motivo
                TableRow tr = new TableRow(new Android.Views.ContextThemeWrapper(this.Context, Resource.Style.FontStyle_Normal_Light));
                // Builds a row holding a vertical layout with the label (size 12) above the value
                // (size 11) and appends it to ovTL_Principal. Nothing removes earlier rows, so
                // each PreencheTela run adds to what is already there. string.Format turns a null
                // Label or ValorString into an empty string.
                tr.LayoutParameters = (new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));//wrap content

                LinearLayout ll_motivo_formacao = new LinearLayout(new Android.Views.ContextThemeWrapper(this.Context, Resource.Style.Widget_AppCompat_LinearLayout));
                ll_motivo_formacao.Orientation = Orientation.Vertical;

                TextView tv_motivo_formacao_label = new TextView(new Android.Views.ContextThemeWrapper(this.Context, Resource.Style.FontStyle_Normal_Light_Small), null, 0);
                tv_motivo_formacao_label.LayoutParameters = (new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));//wrap content
                tv_motivo_formacao_label.Text = string.Format("{0}", item.Label);
                tv_motivo_formacao_label.TextSize = 12;
                ll_motivo_formacao.AddView(tv_motivo_formacao_label);

                TextView tv_motivo_formacao_texto = new TextView(new Android.Views.ContextThemeWrapper(this.Context, Resource.Style.FontStyle_Normal_Light_Medium), null, 0);
                tv_motivo_formacao_texto.LayoutParameters = (new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));//wrap content
                tv_motivo_formacao_texto.Text = string.Format("{0}", item.ValorString);
                tv_motivo_formacao_texto.TextSize = 11;
                ll_motivo_formacao.AddView(tv_motivo_formacao_texto);
                
                tr.AddView(ll_motivo_formacao);
                ovTL_Principal.AddView(tr);
            }
        }
    }
}
