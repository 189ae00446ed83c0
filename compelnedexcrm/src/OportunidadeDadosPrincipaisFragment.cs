/*
 * Shows the main data of an opportunity: partner details and image, opportunity fields with
 * configurable labels, and the contact block. On its first OnCreateView the fragment inflates its
 * layout. It then schedules the host activity's PreencheTelas on the UI thread, and the callback
 * passed to PreencheTelas hooks the partner image click. PreencheTela shows a progress dialog and
 * loads a ContainerDadosPrincipais for the host's IDOportunidade. It keeps that container in
 * dadosPrincipais and writes it into the text views. A click on the partner image opens
 * ParceiroActivity for that container's partner id, so the click depends on PreencheTela having
 * stored the data.
 */
using Android.OS;
using Android.Views;
using Refractored.Controls;
using global::com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.container.VisualizarOportunidade;
using CRM.Regras.regras;
using System;
using System.Threading.Tasks;
using Android.App;
using com.pelnedex.crm.arquitetura.cm.geral;
using Android.Widget;
using Android.Graphics;
using Android.Content;

namespace com.pelnedex.crm
{
    namespace com.pelnedex.crm.fragments.oportunidade
    {
        public class OportunidadeDadosPrincipaisFragment : CRMFragment
        {
            #region Atributos

            /// <summary>
            /// Inflated layout, cached so OnCreateView inflates and schedules the fill only once
            /// per fragment instance; all component properties read through it.
            /// </summary>
            View view;
            /// <summary>
            /// Host activity from the base class's newActivity; the cast throws
            /// InvalidCastException under any other activity type.
            /// </summary>
            ConsultaOportunidadeVisualizarActivity activity => (ConsultaOportunidadeVisualizarActivity)newActivity;

            /// <summary>
            /// Last loaded container. PreencheTela writes it, and CircleImageView_Click reads
            /// IdParceiro from it, so a click before a load would find it null.
            /// </summary>
            private ContainerDadosPrincipais dadosPrincipais;

            #endregion

            #region Components

            /// <summary>
            /// Each property calls FindViewById on every access instead of holding the widget, and
            /// throws NullReferenceException while view is null.
            /// </summary>
            TextView ovTXT_NomeParceiro => view.FindViewById<TextView>(Resource.Id.ovTXT_NomeParceiro);
            TextView ovTXT_ValorSituacao => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorSituacao);
            TextView ovTXT_ValorBloqueado => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorBloqueado);
            TextView ovTXT_ValorCliente => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorCliente);
            TextView ovTXT_ValorTipoPessoa => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorTipoPessoa);
            TextView ovTXT_ValorDataCadastro => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataCadastro);
            TextView ovTXT_ValorDataUltimaAtualizacao => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataUltimaAtualizacao);
            TextView ovTXT_ValorLocal => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorLocal);
            TextView ovTXT_ValorCpfCnpj => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorCpfCnpj);
            TextView ovTXT_ValorTelefoneCelular => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorTelefoneCelular);
            TextView ovTXT_ValorEmail => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorEmail);
            TextView ovTXT_ValorTituloOportunidade => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorTituloOportunidade);
            TextView ovTXT_ValorDataCriacao => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataCriacao);
            TextView ovTXT_ValorResponsavel => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorResponsavel);
            TextView ovTXT_ValorOportunidadeValor => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorOportunidadeValor);
            TextView ovTXT_ValorOportunidadeSituacao => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorOportunidadeSituacao);
            TextView ovTXT_ValorTermometro => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorTermometro);
            TextView ovTXT_LabelTermometro => view.FindViewById<TextView>(Resource.Id.ovTXT_LabelTermometro);
            TextView ovTXT_ValorProbabilidadeFechamento => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorProbabilidadeFechamento);
            TextView ovTXT_LabelProbabilidadeFechamento => view.FindViewById<TextView>(Resource.Id.ovTXT_LabelProbabilidadeFechamento);
            TextView ovTXT_ValorTipoMaquina => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorTipoMaquina);
            TextView ovTXT_ValorVendaDiretaFabrica => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorVendaDiretaFabrica);
            TextView ovTXT_LabelVendaDiretaFabrica => view.FindViewById<TextView>(Resource.Id.ovTXT_LabelVendaDiretaFabrica);
            TextView ovTXT_ValorDataFechamentoEsperada => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataFechamentoEsperada);
            TextView ovTXT_LabelDataFechamentoEsperada => view.FindViewById<TextView>(Resource.Id.ovTXT_LabelDataFechamentoEsperada);
            TextView ovTXT_ValorDataPrevisaoFaturamento => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataPrevisaoFaturamento);
            TextView ovTXT_LabelDataPrevisaoFaturamento => view.FindViewById<TextView>(Resource.Id.ovTXT_LabelDataPrevisaoFaturamento);
            TextView ovTXT_ValorContatoNome => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorContatoNome);
            TextView ovTXT_ValorContatoGrauInfluencia => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorContatoGrauInfluencia);
            TextView ovTXT_ValorContatoTelefone => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorContatoTelefone);
            TextView ovTXT_ValorContatoCelular => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorContatoCelular);
            TextView ovTXT_ValorContatoEmail => view.FindViewById<TextView>(Resource.Id.ovTXT_ValorContatoEmail);
            TableRow ovTR_NenhumRegistro => view.FindViewById<TableRow>(Resource.Id.ovTR_NenhumRegistro);
            TableRow ovTR_Contato1 => view.FindViewById<TableRow>(Resource.Id.ovTR_Contato1);
            TableRow ovTR_Contato2 => view.FindViewById<TableRow>(Resource.Id.ovTR_Contato2);
            TableRow ovTR_Contato3 => view.FindViewById<TableRow>(Resource.Id.ovTR_Contato3);
            /// <summary>
            /// Partner picture; PreencheTela sets its bitmap and the click on it opens the partner
            /// screen.
            /// </summary>
            CircleImageView circleImageView => view.FindViewById<CircleImageView>(Resource.Id.ovIV_IconParceiro);
            #endregion

            public override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
            }
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {                
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.OportunidadeDadosPrincipaisView, container, false);                   

                    // The fill runs through the host activity rather than this fragment's own
                    // PreencheTela. The lambda is async, so OnCreateView returns the view without
                    // waiting for the data.
                    activity.RunOnUiThread(async () => {
                        await this.activity.PreencheTelas((callBack) => {
                            // The boolean passed to this callback is ignored, so the click handler
                            // is attached whether the host reports success or failure. Each time
                            // the callback runs it subscribes the handler once more.
                            circleImageView.Click += CircleImageView_Click;
                        });
                    });

                }

                return view;
            }

            void CircleImageView_Click(object sender, EventArgs e)
            {
                var intentParceiro = new Intent(this.activity, typeof(ParceiroActivity));
                // The partner id travels as a string extra under the key idParceiro.
                intentParceiro.PutExtra("idParceiro", this.dadosPrincipais.IdParceiro.ToString());

                DroidUtils.AbreActivity(intentParceiro);
            }

            public async Task PreencheTela(ConsultaOportunidadeVisualizarActivity _activity)
            {
                // The dialog is built on the activity passed in, while the opportunity id below
                // comes from the activity property; both refer to the host in the usual case.
                TransparentProgressDialog tpd = new TransparentProgressDialog(_activity, Resource.Drawable.loader);
                tpd.Show();

                try
                {
                    //Formata Monetariamente a partir da Configuração Mobile
                    var configMonetaria = arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(true);

                    // The BO is created fresh for each load, and the result replaces any earlier
                    // container in the field.
                    dadosPrincipais = await new VisualizarOportunidadeBO().GetDadosPrincipaisAsync(activity.IDOportunidade);

                    // Without image bytes no bitmap is set, so the image view keeps what it showed
                    // before, such as the layout default.
                    if (dadosPrincipais.ImagemParceiro != null)
                    {
                        Bitmap bmp = DroidUtils.ByteArrayToBitmap(dadosPrincipais.ImagemParceiro);
                        circleImageView.SetImageBitmap(bmp);
                    }


                    // The text views are filled only when the container is non-null.
                    if (this.dadosPrincipais != null)
                    {
                        ovTXT_NomeParceiro.Text = this.dadosPrincipais.NomeParceiro;
                        ovTXT_ValorSituacao.Text = this.dadosPrincipais.SituacaoParceiroString;
                        ovTXT_ValorBloqueado.Text = this.dadosPrincipais.BloqueadoParceiroString;
                        ovTXT_ValorCliente.Text = this.dadosPrincipais.ClienteParceiroString;
                        ovTXT_ValorTipoPessoa.Text = this.dadosPrincipais.TipoPessoaParceiroString;
                        ovTXT_ValorDataCadastro.Text = this.dadosPrincipais.DataCadastroParceiroString;
                        ovTXT_ValorDataUltimaAtualizacao.Text = this.dadosPrincipais.UltimaAtualizacaoParceiroString;
                        ovTXT_ValorLocal.Text = this.dadosPrincipais.Local;
                        ovTXT_ValorCpfCnpj.Text = this.dadosPrincipais.CPFCNPJParceiro;
                        ovTXT_ValorTelefoneCelular.Text = this.dadosPrincipais.TelefoneCelularParceiro;
                        ovTXT_ValorEmail.Text = this.dadosPrincipais.EmailParceiro;
                        ovTXT_ValorTituloOportunidade.Text = this.dadosPrincipais.DescricaoOportunidade;
                        ovTXT_ValorDataCriacao.Text = this.dadosPrincipais.DataCriacaoOportunidadeString;
                        ovTXT_ValorResponsavel.Text = this.dadosPrincipais.NomeResponsavelOportunidade;
                        // The value goes through the number formatter from
                        // DCConfiguracoesMonetarias with the C specifier, so its currency symbol
                        // and separators follow that formatter, not the device culture.
                        ovTXT_ValorOportunidadeValor.Text = string.Format(configMonetaria, "{0:C}", this.dadosPrincipais.ValorOportunidade);
                        ovTXT_ValorOportunidadeSituacao.Text = this.dadosPrincipais.SituacaoOportunidadeString;
                        ovTXT_ValorTermometro.Text = this.dadosPrincipais.TermometroOportunidade;
                        ovTXT_ValorProbabilidadeFechamento.Text = this.dadosPrincipais.ProbFechamentoOportunidade;
                        ovTXT_ValorTipoMaquina.Text = this.dadosPrincipais.TipoDeMaquinaOportunidadeString;
                        ovTXT_ValorVendaDiretaFabrica.Text = this.dadosPrincipais.VendaDiretoDeFabricaOportunidadeString;
                        // These three labels come from the data's Nomenclatura instead of the
                        // layout, so their captions can vary per configuration.
                        ovTXT_LabelVendaDiretaFabrica.Text = this.dadosPrincipais.Nomenclatura.VendaDiretaDeFabricaNomenclatura;
                        ovTXT_ValorDataFechamentoEsperada.Text = this.dadosPrincipais.DataFechamentoEsperadaOporotunidadeString;
                        ovTXT_LabelDataFechamentoEsperada.Text = this.dadosPrincipais.Nomenclatura.DataFechamentoEsperadaNomenclatura;
                        ovTXT_ValorDataPrevisaoFaturamento.Text = this.dadosPrincipais.DataPrevisaoFaturamentoOportunidadeString;
                        ovTXT_LabelDataPrevisaoFaturamento.Text = this.dadosPrincipais.Nomenclatura.DataPrevisaoFaturamentoNomenclatura;

                        // semContato is true only when all five contact fields are null, empty, or
                        // exactly "N/D" (case-sensitive). For example, a name of "N/D" with every
                        // other field empty gives true. The same data with a phone of "1234" gives
                        // false.
                        bool semContato =
                            (string.IsNullOrEmpty(this.dadosPrincipais.NomeContato) ||
                             this.dadosPrincipais.NomeContato.Equals("N/D")) &&
                            (string.IsNullOrEmpty(this.dadosPrincipais.GrauInfluenciaContato) ||
                             this.dadosPrincipais.GrauInfluenciaContato.Equals("N/D")) &&
                            (string.IsNullOrEmpty(this.dadosPrincipais.TelefoneContato) ||
                             this.dadosPrincipais.TelefoneContato.Equals("N/D")) &&
                            (string.IsNullOrEmpty(this.dadosPrincipais.CelularContato) ||
                             this.dadosPrincipais.CelularContato.Equals("N/D")) &&
                            (string.IsNullOrEmpty(this.dadosPrincipais.EmailContato) ||
                             this.dadosPrincipais.EmailContato.Equals("N/D"));

                        // With no contact data, the three contact rows are hidden and the
                        // no-record row is shown. Otherwise the reverse is done, so both states
                        // always end with exactly one of the two groups visible.
                        if (semContato)
                        {
                            ovTR_NenhumRegistro.Visibility = ViewStates.Visible;
                            ovTR_Contato1.Visibility = ViewStates.Gone;
                            ovTR_Contato2.Visibility = ViewStates.Gone;
                            ovTR_Contato3.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            ovTR_NenhumRegistro.Visibility = ViewStates.Gone;
                            ovTR_Contato1.Visibility = ViewStates.Visible;
                            ovTR_Contato2.Visibility = ViewStates.Visible;
                            ovTR_Contato3.Visibility = ViewStates.Visible;
                        }

                        // Only a null name or influence degree is replaced with "N/D"; an empty
                        // string is shown as is. Phone, mobile and email are assigned unchanged,
                        // null included. The texts are set even when the rows are hidden.
                        ovTXT_ValorContatoNome.Text = this.dadosPrincipais.NomeContato == null ? "N/D" : this.dadosPrincipais.NomeContato;
                        ovTXT_ValorContatoGrauInfluencia.Text = this.dadosPrincipais.GrauInfluenciaContato == null ? "N/D" : this.dadosPrincipais.GrauInfluenciaContato;
                        ovTXT_ValorContatoTelefone.Text = this.dadosPrincipais.TelefoneContato;
                        ovTXT_ValorContatoCelular.Text = this.dadosPrincipais.CelularContato;
                        ovTXT_ValorContatoEmail.Text = this.dadosPrincipais.EmailContato;
                    }


                }
                catch (Exception ex)
                {
                    // The rethrow keeps only the message, so callers see a plain Exception without
                    // the original type or stack trace.
                    throw new Exception(ex.Message);
                }
                finally
                {
                    // The progress dialog is dismissed on both the success and the failure path.
                    tpd.Dismiss();
                }
            }            
        }
    }
}
