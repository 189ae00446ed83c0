/*
 * Relays the sync client's callbacks to the owning SincronizacaoActivity and turns the finished
 * sync task into status items on screen. SincronizacaoEventos needs its activity, loginConfig and
 * appConfig fields set before any callback runs, because every handler reaches through them. When
 * the task completes, a fault shows error items, a cancel shows a cancelled item, and success
 * shows a finished item and may then change the login password. ColunasPragmaTableInfo offers two
 * checks on SQLite column info, and VersaoSync pairs a version id with its text.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Gms.Maps;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.domain.pragmatableinfo;
using com.pelnedex.crm.domain.item;
using CRMSync.Client.Models;

namespace com.pelnedex.crm.activities.sincronizacao
{
    public partial class SincronizacaoActivity : CRMActivity,
        IOnMapReadyCallback
    {
        private sealed partial class ColunasPragmaTableInfo
        {
            internal bool isPadraoNow(PragmaTableInfo c)
            {
                // Calling Equals on the literal means a null dflt_value gives false instead of
                // throwing.
                return "now()".Equals((c.dflt_value));
            }
            internal string nomeMaiusculo(PragmaTableInfo c)
            {
                return c.name.ToUpper();
            }
        }
        /// <summary>
        /// Adapter whose methods are handed to the sync client as callbacks. Each one forwards to
        /// the activity.
        /// </summary>
        private sealed class SincronizacaoEventos
        {
            public SincronizacaoActivity activity;
            public LoginConfig loginConfig;
            public ApplicationConfig appConfig;
            /// <summary>
            /// Predicate used for each inner exception of a faulted sync. It stays null until the
            /// first fault, then falls back to tratarExcecao.
            /// </summary>
            public Func<Exception, bool> tratarExcecaoFunc;
            public SincronizacaoEventos()
            {
            }
            internal void OnProgresso(CallbackInfo calback)
            {
                this.activity.OnProgress((string)calback.Mensagem, calback.Progressao, calback.MensagemExtra);
            }
            internal void OnPreSync()
            {
                this.activity.OnPreSync();
            }
            internal void OnPostSync()
            {
                this.activity.OnPostSync();
            }
            internal void OnExcecao(Exception e)
            {
                this.activity.OnExceptionSync(e);
            }
            internal async Task OnSincronizacaoConcluida(Task t)
            {
                if (t.IsFaulted)
                {
                    // Checks for a rejected password before the error items are listed.
                    this.activity.AvaliaSenhaInvalidaESolicitaSenhaAtual(t);
                    if (this.tratarExcecaoFunc == null)
                    {
                        this.tratarExcecaoFunc = this.tratarExcecao;
                    }
                    // The predicate returns true, so every inner exception counts as handled and
                    // Handle does not rethrow.
                    t.Exception.Handle(this.tratarExcecaoFunc);
                }
                else if (t.Status == TaskStatus.Canceled)
                {
                    this.activity.AtualizaProcessamentoNewSync(new ItemSinc() { descricao = Drarator.Commom.TZ.TXT_PROCESSODESINCRONIZACAOCANCELADA(), finalizado = true });
                }
                else
                {
                    this.activity.AtualizaProcessamentoNewSync(new ItemSinc() { descricao = Drarator.Commom.TZ.TXT_PROCESSODESINCRONIZACAOFINALIZADO(), finalizado = true });
                    // The password change runs only after a successful sync that asked for it, and
                    // not when the local database is new.
                    if (
                        this.activity.IniciaSincronizacaoNewSync.MudarSenhaLogin &&
                        !global::com.pelnedex.crm.arquitetura.cm.geral.DCSincronizacao.Instance.novaBase
                    )
                    {
                        await this.activity.MudarSenhaLoginSync(this.loginConfig, this.appConfig, this.activity.contexto.getIdUsuario());
                    }
                }
            }
            internal bool tratarExcecao(Exception exception)
            {
                this.activity.OnProgress(Drarator.Commom.TZ.MSG_ATENCAO() + ":", null as double?, "");
                this.activity.AtualizaProcessamentoNewSync(new ItemSinc() { descricao = exception.GetBaseException().Message, erro = true });
                this.activity.AtualizaProcessamentoNewSync(new ItemSinc() { descricao = Drarator.Commom.TZ.TXT_VERIFIQUECOMSEUADMINISTRADOR(), erro = true });
                // Returning true marks this exception as handled for AggregateException.Handle.
                return true;
            }
        }
    }
    public class VersaoSync
    {
        public long idVersaoSync { get; set; }
        public string descricao { get; set; }
        /// <summary>
        /// String conversions of a VersaoSync yield only its descricao.
        /// </summary>
        public override string ToString()
        {
            return this.descricao;
        }
    }
}
