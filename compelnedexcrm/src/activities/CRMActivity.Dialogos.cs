/*
 * Gives the shared activity base its modal UI and its start-up wiring: confirmation and alert
 * dialogs (callback-based, awaitable, or returning a bool), image, file and route pickers, a
 * reusable progress spinner, spinner adapters and a filter dialog. Most dialog methods store the
 * builder or dialog in the shared alertBuilder or alertDialogRef fields, so each new dialog
 * overwrites the previous reference and the button handlers set it back to null. The lifecycle
 * overrides keep Start.currentActivity pointing at the resumed activity, which the static
 * confirmation overload uses as its context. The initialisation methods create the MobileContext,
 * start the common rules context on the local database.db, and then register fresh business-object
 * instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.com.pelnedex.crm.interfaceUtils;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using com.pelnedex.crm.interfacebo;
using CRM.DAO.interfaces;
using CRM.Regras.regras;
using CRM_Mobile.Data.com.pelnedex.arquitetura.interfacebo;
using System.IO;
using CRM.Regras.utils;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views.InputMethods;
using static Android.Views.View;
using static Android.Locations.Address;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.activities
{
    public partial class CRMActivity : FragmentActivity, IDialogInterfaceOnKeyListener
    {
        /// <summary>
        /// Shows a confirmation dialog and returns a task that completes once a button is pressed
        /// or the time limit runs out. With both handlers null it shows a single OK button;
        /// otherwise it shows Yes/No, plus Cancel when exibirCancelar is true, and calls the given
        /// handler before closing.
        /// </summary>
        public async Task abreConfirmacaoAsync(int Title,
                                                string Mensagem,
                                                EventHandler<DialogClickEventArgs> eventoSim,
                                                EventHandler<DialogClickEventArgs> eventoNao, bool permitirFechar = false,
                                                bool exibirCancelar = false,
                                                string textoEventoSim = null,
                                                string textoEventoNao = null)
        {
            var cancellationToken = new System.Threading.CancellationTokenSource();
            // The token cancels itself after 3 minutes, so the 5-minute delay below never runs to
            // its end: the await finishes at whichever comes first, a button press or the 3-minute
            // mark.
            cancellationToken.CancelAfter(TimeSpan.FromMinutes(3));

            alertBuilder = new AlertDialog.Builder(this);
            // With permitirFechar false, the back key and outside taps do not close the dialog, so
            // only a button press or the token's timer ends the wait.
            alertBuilder.SetCancelable(permitirFechar);
            alertBuilder.SetTitle(GetString(Title));
            alertBuilder.SetMessage(Mensagem);

            // When no custom labels are passed, the Yes/No buttons fall back to the localized
            // TextoSim and TextoNao strings.
            textoEventoSim = textoEventoSim ?? GetString(Resource.String.TextoSim);
            textoEventoNao = textoEventoNao ?? GetString(Resource.String.TextoNao);
            // exibindo apenas ok
            if (eventoSim == null && eventoNao == null)
            {
                alertBuilder.SetPositiveButton(GetString(Resource.String.Ok), new EventHandler<DialogClickEventArgs>((sender, args) =>
                {
                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;
                    cancellationToken.Cancel();
                }));
            }
            else
            {
                if (exibirCancelar)
                {
                    // This Cancel button cancels the token, so the awaiting caller resumes as soon
                    // as it is pressed.
                    alertBuilder.SetNeutralButton(Resource.String.Cancelar, new EventHandler<DialogClickEventArgs>((sender, args) =>
                    {
                        ((AlertDialog)sender).Dismiss();
                        alertBuilder = null;
                        cancellationToken.Cancel();
                    }));
                }
                alertBuilder.SetPositiveButton(textoEventoSim, (sender, args) =>
                {
                    // The caller's handler runs before the dialog is dismissed and before the
                    // token is cancelled, so it sees the dialog still open. A null eventoSim here,
                    // with eventoNao set, throws a NullReferenceException inside the click
                    // handler.
                    eventoSim(sender, args);
                    ((AlertDialog)sender).GetButton(-2).Enabled = false;
                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;
                    cancellationToken.Cancel();
                });
                alertBuilder.SetNegativeButton(textoEventoNao, (sender, args) =>
                {
                    // After the caller's No handler runs, button -1 (the positive button) is
                    // disabled before the dialog closes. The Yes handler does the reverse with -2
                    // (the negative button).
                    eventoNao(sender, args);
                    ((AlertDialog)sender).GetButton(-1).Enabled = false;
                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;
                    cancellationToken.Cancel();
                });

            }

            // Cancelling the token makes Task.Delay throw TaskCanceledException. The catch below
            // swallows it, along with any error from Create or Show, so the returned task always
            // completes normally.
            try
            {
                alertBuilder.Create().Show();
                // Aguarde até que o token de cancelamento seja acionado ou o tempo limite seja atingido
                await Task.Delay(TimeSpan.FromMinutes(5), cancellationToken.Token);
            }
            catch
            {
                try
                {
                    cancellationToken.Cancel();
                }
                catch
                {
                    // ignored
                }
            }
        }
        
        /// <summary>
        /// Shows a dismissable alert with a single OK button and completes once OK is pressed or
        /// the 3-minute cap passes. Closing it with back or an outside tap does not cancel the
        /// token, so in that case the task ends only when the timer fires.
        /// </summary>
        public async Task abreAlertaAsync(int Title, string Mensagem)
        {
            // Same 3-minute cap as the confirmation dialog; the OK button below cancels the
            // token, so this task completes as soon as the user presses OK.
            var cancellationToken = new System.Threading.CancellationTokenSource();
            cancellationToken.CancelAfter(TimeSpan.FromMinutes(3));

            alertBuilder = new AlertDialog.Builder(this);
            alertBuilder.SetCancelable(true);
            alertBuilder.SetTitle(GetString(Title));
            alertBuilder.SetMessage(Mensagem);

            alertBuilder.SetNeutralButton(Resource.String.Ok, new EventHandler<DialogClickEventArgs>((sender, args) =>
            {
                ((AlertDialog)sender).Dismiss();
                alertBuilder = null;
                cancellationToken.Cancel();
            }));
            
            try
            {
                alertBuilder.Create().Show();
                // Aguarde até que o token de cancelamento seja acionado ou o tempo limite seja atingido
                await Task.Delay(TimeSpan.FromMinutes(5), cancellationToken.Token);
            }
            catch
            {
                try
                {
                    cancellationToken.Cancel();
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Awaitable confirmation that returns the user's choice. Yes gives true and No gives
        /// false. OK or Cancel call SetCanceled, and the TaskCanceledException this raises at the
        /// await is caught, so they also give false. No button is shown unless its flag is set.
        /// </summary>
        public async Task<bool> abreConfirmacaoAsync(int Title,
                                                string Mensagem, bool exibirBotaoFechar = false,
                                                bool exibirBotaoCancelar = false,
                                                bool exibirBotaoSim = false,
                                                bool exibirBotaoNao = false, 
                                                string textoEventoSim = null,
                                                string textoEventoNao = null)
        {

            var tcs = new TaskCompletionSource<bool>();
            try
            {

            alertBuilder = new AlertDialog.Builder(this);
            // The dialog cannot be dismissed without a button, because a dismissal that presses no
            // button would never complete tcs.
            alertBuilder.SetCancelable(false);
            alertBuilder.SetTitle(GetString(Title));
            alertBuilder.SetMessage(Mensagem);

            textoEventoSim = textoEventoSim ?? GetString(Resource.String.TextoSim);
            textoEventoNao = textoEventoNao ?? GetString(Resource.String.TextoNao);
            if (exibirBotaoFechar)
            {
                alertBuilder.SetNeutralButton(Resource.String.Ok, new EventHandler<DialogClickEventArgs>((sender, args) =>
                {
                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;
                    tcs.SetCanceled();

                })); ;
            }
            // OK and Cancel both use the neutral slot, and an AlertDialog.Builder keeps only one
            // neutral button. If both flags are true, the Cancel label and handler replace the OK
            // ones.
            if (exibirBotaoCancelar)
            {
                alertBuilder.SetNeutralButton(Resource.String.Cancelar, new EventHandler<DialogClickEventArgs>((sender, args) =>
                {
                     ((AlertDialog)sender).Dismiss();
                     alertBuilder = null;
                     tcs.SetCanceled();
                }));
            }

            if (exibirBotaoSim)
            {
                alertBuilder.SetPositiveButton(textoEventoSim, (sender, args) =>
                {
                    ((AlertDialog)sender).GetButton(-2).Enabled = false;
                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;
                    // SetResult is what resumes the awaiting caller, with true for Yes. The No
                    // handler below resumes it with false.
                    tcs.SetResult(true);

                });
            }
            if (exibirBotaoNao)
            {
                alertBuilder.SetNegativeButton(textoEventoNao, (sender, args) =>
                {
                    ((AlertDialog)sender).GetButton(-1).Enabled = false;
                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;
                    tcs.SetResult(false);
                });
            }
            try
            {
                // Creating and showing go through RunOnUiThread, so the caller may await from a
                // worker thread. The lambda reads the alertBuilder field when it runs, not when it
                // was queued.
                RunOnUiThread(() =>
                {
                    alertBuilder.Create().Show();
                });
            }
            catch
            {
                // If queuing the UI work throws, the task is cancelled so the await below does not
                // hang. That cancellation then ends in the false return through the outer catch.
                tcs.SetCanceled();
            }

            return await tcs.Task;

            }
            catch (TaskCanceledException)
            {
                System.Console.WriteLine("TaskCanceledException");
            }
            return false;
        }

        /// <summary>
        /// Non-awaiting Yes/No confirmation with the same button rules as the callback-based
        /// awaitable version. Here the caller's handlers are chained after the built-in close logic
        /// instead of being invoked explicitly.
        /// </summary>
        public void abreConfirmacao(
            int Title,
            string Mensagem,
            EventHandler<DialogClickEventArgs> eventoSim,
            EventHandler<DialogClickEventArgs> eventoNao, bool permitirFechar = false, bool exibirCancelar = false, string textoEventoSim = null, string textoEventoNao = null)
        {

            alertBuilder = new AlertDialog.Builder(this);
            alertBuilder.SetCancelable(permitirFechar);
            alertBuilder.SetTitle(GetString(Title));
            alertBuilder.SetMessage(Mensagem);

            textoEventoSim = textoEventoSim ?? GetString(Resource.String.TextoSim);
            textoEventoNao = textoEventoNao ?? GetString(Resource.String.TextoNao);
            // exibindo apenas ok
            if (eventoSim == null && eventoNao == null)
            {
                alertBuilder.SetPositiveButton(GetString(Resource.String.Ok), new EventHandler<DialogClickEventArgs>((sender, args) =>
                   {
                       ((AlertDialog)sender).Dismiss();
                       alertBuilder = null;
                   }));
            }
            else
            {
                if (exibirCancelar)
                {
                    alertBuilder.SetNeutralButton(Resource.String.Cancelar, new EventHandler<DialogClickEventArgs>((sender, args) =>
                    {
                        ((AlertDialog)sender).Dismiss();
                        alertBuilder = null;
                    }));
                }
                // The + operator builds a multicast delegate, so the built-in handler (disable No,
                // dismiss, clear the field) runs first and eventoSim runs after it. If eventoSim
                // is null, the result is the built-in handler alone.
                alertBuilder.SetPositiveButton(textoEventoSim, new EventHandler<DialogClickEventArgs>((sender, args) =>
                   {
                       ((AlertDialog)sender).GetButton(-2).Enabled = false;
                       ((AlertDialog)sender).Dismiss();
                       alertBuilder = null;

                   }) + eventoSim);
                alertBuilder.SetNegativeButton(textoEventoNao, new EventHandler<DialogClickEventArgs>((sender, args) =>
                  {
                      ((AlertDialog)sender).GetButton(-1).Enabled = false;
                      ((AlertDialog)sender).Dismiss();
                      alertBuilder = null;

                  }) + eventoNao);

            }
            // Returns right after showing, and the user's choice reaches the caller only through
            // eventoSim or eventoNao.
            alertBuilder.Create().Show();
        }

        /// <summary>
        /// Single-button notice. OK closes the dialog and then, if eventoRetorno is given, calls it
        /// so the caller can continue.
        /// </summary>
        public void abreConfirmacao(
            int Title,
            string Mensagem,
            EventHandler<DialogClickEventArgs> eventoRetorno, bool permitirFechar = false)
        {

            alertBuilder = new AlertDialog.Builder(this);
            alertBuilder.SetCancelable(permitirFechar);
            alertBuilder.SetTitle(GetString(Title));
            alertBuilder.SetMessage(Mensagem);
            // exibindo apenas ok
            alertBuilder.SetPositiveButton(Resource.String.Ok,
                                           new EventHandler<DialogClickEventArgs>(
                                               (sender, args) =>
                                               {
                                                   ((AlertDialog)sender).Dismiss();
                                                   alertBuilder = null;
                                                   if (eventoRetorno != null)
                                                   {
                                                       eventoRetorno(sender, args);
                                                   }
                                               }));
            alertBuilder.Create().Show();
        }

        /// <summary>
        /// Static variant for code without an activity reference. It builds on
        /// Start.currentActivity, which OnResume and the initialisation methods set, and it uses a
        /// local builder so it does not touch any instance field. Unlike the instance overload, it
        /// has no custom button labels.
        /// </summary>
        public static void abreConfirmacao(
            string Title,
            string Mensagem,
            EventHandler<DialogClickEventArgs> eventoSim,
            EventHandler<DialogClickEventArgs> eventoNao, bool permitirFechar = false, bool exibirCancelar = false)
        {

            var alertBuilder = new AlertDialog.Builder(Start.currentActivity);
            alertBuilder.SetCancelable(permitirFechar);
            alertBuilder.SetTitle(Title);
            alertBuilder.SetMessage(Mensagem);
            // exibindo apenas ok
            if (eventoSim == null && eventoNao == null)
            {
                // The lambda captures the local alertBuilder, so setting it to null here affects
                // only that captured variable.
                alertBuilder.SetPositiveButton(Resource.String.Ok, new EventHandler<DialogClickEventArgs>((sender, args) =>
                {
                    ((AlertDialog)sender).Dismiss();
                    alertBuilder = null;
                }));
            }
            else
            {
                if (exibirCancelar)
                {
                    alertBuilder.SetNeutralButton(Resource.String.Cancelar, new EventHandler<DialogClickEventArgs>((sender, args) =>
                    {
                        ((AlertDialog)sender).Dismiss();
                        alertBuilder = null;
                    }));
                }
                alertBuilder.SetPositiveButton(Resource.String.TextoSim, new EventHandler<DialogClickEventArgs>((sender, args) =>
                   {
                       ((AlertDialog)sender).GetButton(-2).Enabled = false;
                       ((AlertDialog)sender).Dismiss();
                       alertBuilder = null;

                   }) + eventoSim);
                alertBuilder.SetNegativeButton(Resource.String.TextoNao, new EventHandler<DialogClickEventArgs>((sender, args) =>
                  {
                      ((AlertDialog)sender).GetButton(-1).Enabled = false;
                      ((AlertDialog)sender).Dismiss();
                      alertBuilder = null;

                  }) + eventoNao);

            }
            alertBuilder.Create().Show();
        }

        /// <summary>
        /// Shows the image-source picker from the ovPopUpImage layout on the UI thread and keeps
        /// the dialog in alertDialogRef. A custom eventoFechar takes the place of the default OK
        /// behaviour, which otherwise dismisses the dialog and clears the field.
        /// </summary>
        public void abreSeletorPopupImagem(
                         string title,
                         EventHandler eventoGaleria,
                         EventHandler eventoFoto,
                         EventHandler<DialogClickEventArgs> eventoFechar = null)
        {


            RunOnUiThread(() =>
            {
                // limpaJanela is called before a new dialog is built and again after each option
                // is chosen.
                limpaJanela();
                using (var view = LayoutInflater.Inflate(Resource.Layout.ovPopUpImage, null))
                {
                    this.alertDialogRef = new AlertDialog.Builder(this).Create();
                    this.alertDialogRef.SetView(view);
                    this.alertDialogRef.SetTitle(title);
                    this.alertDialogRef.SetCancelable(true);
                    if (eventoFechar == null)
                    {
                        this.alertDialogRef.SetButton(GetString(Resource.String.Ok), new EventHandler<DialogClickEventArgs>((sender, args) =>
                        {
                            ((AlertDialog)sender).Dismiss();
                            alertDialogRef = null;
                        }));
                    }
                    else
                    {
                        this.alertDialogRef.SetButton(GetString(Resource.String.Ok), eventoFechar);
                    }

                    var botaoUpload = view.FindViewById<LinearLayout>(Resource.Id.abreGaleria);
                    var abreCamera = view.FindViewById<LinearLayout>(Resource.Id.abreCamera);
                    // Handlers on an event run in subscription order, so the caller's gallery
                    // action runs before limpaJanela. The camera option below works the same way.
                    botaoUpload.Click += eventoGaleria;
                    botaoUpload.Click += delegate
                    {
                        limpaJanela();
                    };
                    abreCamera.Click += eventoFoto;
                    abreCamera.Click += delegate
                    {
                        limpaJanela();
                    };
                    this.alertDialogRef.Show();
                }
            });
        }

        /// <summary>
        /// Same picker as abreSeletorPopupImagem, with a third option for picking a document, taken
        /// from the ovPopUpImageAndDocument layout.
        /// </summary>
        public void abreSeletorPopupImagemEArquivo(
                string title,
                EventHandler eventoArquivo,
                EventHandler eventoGaleria,
                EventHandler eventoFoto,
                EventHandler<DialogClickEventArgs> eventoFechar = null)
        {
            RunOnUiThread(() =>
            {
                limpaJanela();
                using (var view = LayoutInflater.Inflate(Resource.Layout.ovPopUpImageAndDocument, null))
                {
                    this.alertDialogRef = new AlertDialog.Builder(this).Create();
                    this.alertDialogRef.SetView(view);
                    this.alertDialogRef.SetTitle(title);
                    this.alertDialogRef.SetCancelable(true);

                    if (eventoFechar == null)
                        this.alertDialogRef.SetButton(GetString(Resource.String.Ok),
                                                      (sender, args) =>
                                                      {
                                                          ((AlertDialog)sender).Dismiss();
                                                          alertDialogRef = null;
                                                      });
                    else
                        this.alertDialogRef.SetButton(GetString(Resource.String.Ok), eventoFechar);

                    var botaoDocumento = view.FindViewById<LinearLayout>(Resource.Id.botaoDocumento);
                    var botaoUpload = view.FindViewById<LinearLayout>(Resource.Id.abreGaleria);
                    var abreCamera = view.FindViewById<LinearLayout>(Resource.Id.abreCamera);
                    botaoDocumento.Click += eventoArquivo;
                    botaoDocumento.Click += delegate
                    {
                        limpaJanela();
                    };
                    botaoUpload.Click += eventoGaleria;
                    botaoUpload.Click += delegate
                    {
                        limpaJanela();
                    };
                    abreCamera.Click += eventoFoto;
                    abreCamera.Click += delegate
                    {
                        limpaJanela();
                    };
                    this.alertDialogRef.Show();
                }
            });
        }

        /// <summary>
        /// Route-app chooser. The user marks Maps or Waze with the radio buttons or their row
        /// containers, and Accept calls the matching handler.
        /// </summary>
        public void abreSeletorPopupMapsWase(
                 string title,
                 EventHandler eventoMaps,
                 EventHandler eventoWase,
                 EventHandler<DialogClickEventArgs> eventoFechar = null)
        {
            RunOnUiThread(() =>
  {
      limpaJanela();
      using (var view = LayoutInflater.Inflate(Resource.Layout.ovPopUpRoute, null))
      {
      var alertBuilder = new AlertDialog.Builder(this);
      // The positive and negative buttons are created with null listeners so that they exist when
      // GetButton is called after Show. Their real behaviour comes from the Click handlers
      // attached further down.
      alertBuilder.SetPositiveButton(GetString(Resource.String.Aceitar), (EventHandler<DialogClickEventArgs>)null);
      alertBuilder.SetNegativeButton(GetString(Resource.String.Ok), (EventHandler<DialogClickEventArgs>)null);

      this.alertDialogRef = alertBuilder.Create();
      this.alertDialogRef.SetView(view);
      this.alertDialogRef.SetTitle(title);
      this.alertDialogRef.SetCancelable(true);
      // SetButton2 sets the negative button, so the Cancelar label replaces the builder's Ok text
      // on that button.
      if (eventoFechar == null)
          this.alertDialogRef.SetButton2(GetString(Resource.String.Cancelar), (sender, args) =>
          {
              ((AlertDialog)sender).Dismiss();
              alertDialogRef = null;
          });
      else
          this.alertDialogRef.SetButton2(GetString(Resource.String.Cancelar), eventoFechar);

      var botaoMaps = view.FindViewById<LinearLayout>(Resource.Id.botaoMaps);
      var botaoWase = view.FindViewById<LinearLayout>(Resource.Id.botaoWase);
      var ovRB_Maps = view.FindViewById<RadioButton>(Resource.Id.ovRB_Maps);
      var ovRB_Wase = view.FindViewById<RadioButton>(Resource.Id.ovRB_Wase);
      // Tapping a row checks its radio button and unchecks the other one, and tapping a radio
      // button unchecks its pair. These four handlers keep at most one option checked.
      botaoMaps.Click += delegate
      {
          ovRB_Maps.Checked = true;
          ovRB_Wase.Checked = false;
      };
      botaoWase.Click += delegate
      {
          ovRB_Wase.Checked = true;
          ovRB_Maps.Checked = false;
      };
      ovRB_Maps.Click += delegate
      {
          ovRB_Wase.Checked = false;
      };
      ovRB_Wase.Click += delegate
      {
          ovRB_Maps.Checked = false;
      };


      // GetButton only returns the button views after the dialog is shown, so the handlers are
      // attached after Show.
      this.alertDialogRef.Show();
      var confirmButton = this.alertDialogRef.GetButton((int)DialogButtonType.Positive);
      var cancelButton = this.alertDialogRef.GetButton((int)DialogButtonType.Negative);
      cancelButton.Click += (sender, args) =>
      {
          alertDialogRef.Dismiss();
      };
      // Setting Click on the button view takes over from the dialog's own click handling, so
      // Accept does not close the dialog by itself. It closes only after a handler runs, and stays
      // open with a notice when neither option is checked.
      confirmButton.Click += (sender, args) =>
      {
          if (ovRB_Maps.Checked)
          {
              eventoMaps(sender, args);
              alertDialogRef.Dismiss();
          }
          else if (ovRB_Wase.Checked)
          {
              eventoWase(sender, args);
              alertDialogRef.Dismiss();
          }
          else
          {
              DroidUtils.MostraMensagem(this.GetString(Resource.String.NenhumaOpcaoSelecionada), GravityFlags.Center);
          }
      };
      }
  });
        }

        /// <summary>
        /// Controla qual progress esta na tela
        /// </summary>
        public void ExibirProgressBar(bool exibir, string mensagem = null)
        {
            // A single ProgressDialog is created on first use and then reused, so repeated calls
            // show or hide the same spinner instead of stacking new ones.
            if (progressDialog == null)
                progressDialog = new ProgressDialog(this);

            // The message is reset on every call, hide calls included, and falls back to
            // TextoCarregando when none is given.
            progressDialog.SetMessage(mensagem ?? GetString(Resource.String.TextoCarregando));
            progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            progressDialog.Indeterminate = true;
            if (exibir)
                progressDialog.Show();
            else
                progressDialog.Dismiss();
        }

        //Metodo utilizado somente para spners
        public static ArrayAdapter getArrayAdapter(Android.App.Activity activity, IList objects, int? resource = null)
        {
            // The resource argument only sets the layout of the closed spinner row. The drop-down
            // list always uses the platform's SimpleSpinnerDropDownItem.
            var resourceAt = resource ?? Resource.Layout.support_simple_spinner_dropdown_item;
            var adapter = new ArrayAdapter(activity, resourceAt, objects);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            return adapter;
        }

        /// <summary>
        /// Generic overload for typed arrays, with the same layout defaults as the IList version.
        /// </summary>
        public static ArrayAdapter<T> getArrayAdapter<T>(Android.App.Activity activity, T[] objects, int? resource = null)
        {
            var resourceAt = resource ?? Resource.Layout.support_simple_spinner_dropdown_item;
            var adapter = new ArrayAdapter<T>(activity, resourceAt, objects);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            return adapter;
        }

        /// <summary>
        /// Sets up each named filter on convertView by calling ConfigureFilter. The returned list
        /// is created empty and nothing is added to it, so callers always receive an empty list.
        /// </summary>
        public List<object> SetFilter(List<string> filters, View convertView)
        {
            var listaRetorno = new List<object>();
            foreach (var item in filters)
            {
                this.ConfigureFilter(item, convertView);
            }
            return listaRetorno;
        }

        public void ConfigureFilter(string filter, View convertView)
        {
            // "produtor" is the only name that does anything. It loads the user's partners from
            // ParceiroRepository and binds them to the ovATV_Produtor autocomplete field, and any
            // other name is ignored.
            if (filter == "produtor")
            {
                var spinnerProdutor = convertView.FindViewById<AutoCompleteTextView>(Resource.Id.ovATV_Produtor);
                var listaLocal = ParceiroRepository.Instance.findParceirosDoUsuario(null, "", true, false, 0);
                spinnerProdutor.Adapter = CRMActivity.getArrayAdapter(this, listaLocal);
            }

            return;
        }

        /// <summary>
        /// Builds the filter dialog from the ovFiltro layout and hands it back through the ref
        /// parameter, so the caller can keep and dismiss it later. The evento parameter is not
        /// attached to anything here.
        /// </summary>
        public void abreSeletorFiltro(ref AlertDialog filtroDialog, EventHandler<AdapterView.ItemClickEventArgs> evento)
        {

            filtroDialog = new AlertDialog.Builder(this).Create();
            var view = this.LayoutInflater.Inflate(Resource.Layout.ovFiltro, null);
            filtroDialog.SetView(view);
            filtroDialog.SetCancelable(true);
            // SetButton2 is the negative button and labels it Ok. SetButton is the positive button
            // and labels it Limpar. Limpar's handler does nothing itself, so pressing it just
            // closes the dialog through the default button behaviour.
            filtroDialog.SetButton2(GetString(Resource.String.Ok),
                           (sender, args) =>
                           {
                               ((AlertDialog)sender).Dismiss();
                           });

            filtroDialog.SetButton(GetString(Resource.String.Limpar),
                         (sender, args) =>
                         {
                             return;
                         });

            SetFilter(new List<string> { "produtor" }, view);

            var campoFiltro = view.FindViewById<EditText>(Resource.Id.ovET_FiltroParceiro);

            filtroDialog.Show();
        }

        protected override void OnStart()
        {

            // A log line is written only when MobileContext.Instance is null, so the logged flag
            // is always True. It records which activity started without a context.
            if (MobileContext.Instance == null)
            {
                this.Log(string.Format("OnStart() {0} | {1}", MobileContext.Instance == null, this.GetType().ToString()));
            }

            base.OnStart();
        }

        protected override void OnResume()
        {
            // Each resumed activity registers itself here, which is the context the static
            // abreConfirmacao builds its dialog on.
            Start.currentActivity = this;
            base.OnResume();
        }

        protected override void OnStop()
        {
            if (MobileContext.Instance == null)
            {
                this.Log(string.Format("OnStop() {0} | {1}", MobileContext.Instance == null, this.GetType().ToString()));
            }
            base.OnStop();
        }

        /// <summary>
        /// Apenas inicializa o context caso não esteja inicializado
        /// </summary>
        public void InicializaContextDatabaseApp()
        {
            // Unlike InicializaContextApp, this method does not check whether the database exists.
            // It takes its path from SetupBanco and creates the MobileContext with the fixed
            // "pt-BR" locale, then sets the user locale from Cultura.
            Start.currentActivity = this;
            var pathDB = SetupBanco("Inicializa()");
            this.contexto = new MobileContext(pathDB, "pt-BR");
            this.contexto.setFileSystem(PCLStorage.FileSystem.Current);
            this.contexto.setUserLocale(this.Cultura);


            CRM.Regras.Application.IniciaContextoComumSmart(
                    ContextoUtil.Instance,
                    System.IO.Path.Combine(PCLStorage.FileSystem.Current.LocalStorage.Path, "database.db"),
                    this.Cultura,
                    ImageUtils.Instance
                    );

            // The repository's ID generator is connected to the DAO context's NextIDSmart. The
            // shared domain context and the business objects are replaced only after this.
            ArquiteturaRepository.Instance.NextIdSmart = CRM.DAO.Contexto.NextIDSmart;

            CRM_Mobile.Domain.Contexto.AssignNewInstance();
            DataToBONewInstance();
        }

        public void InicializaContextApp()
        {
            Start.currentActivity = this;
            var pathDB = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            pathDB = System.IO.Path.Combine(pathDB, "database.db");
            // If database.db is not in MyDocuments, the method returns before anything is created,
            // which leaves contexto and the registered instances as they were.
            if (!File.Exists(pathDB))
            {
                return;
            }
            this.contexto = new MobileContext(pathDB, this.Cultura);
            this.contexto.setFileSystem(PCLStorage.FileSystem.Current);
            this.contexto.setUserLocale(this.Cultura);


            CRM.Regras.Application.IniciaContextoComumSmart(
                    ContextoUtil.Instance,
                    System.IO.Path.Combine(PCLStorage.FileSystem.Current.LocalStorage.Path, "database.db"),
                    this.Cultura,
                    ImageUtils.Instance
                    );

            ArquiteturaRepository.Instance.NextIdSmart = CRM.DAO.Contexto.NextIDSmart;

            CRM_Mobile.Domain.Contexto.AssignNewInstance();
            this.DataToBONewInstance();
        }

        /// <summary>
        /// Registers new activity-tracking and history business objects. Both are built with null
        /// transaction and controller arguments.
        /// </summary>
        private void DataToBONewInstance()
        {
            FluxoDeAtividadeAcompanhamentoAtividadeBOImpl.AssignNewInstance<FluxoDeAtividadeAcompanhamentoAtividadeBO>(
                new FluxoDeAtividadeAcompanhamentoAtividadeBO((ITransactionDB)null, (DralaTraController)null));
            FluxoDeAtividadeAcompanhamentoHistoricoBOImpl.AssignNewInstance<FluxoDeAtividadeAcompanhamentoHistoricoBO>(
                new FluxoDeAtividadeAcompanhamentoHistoricoBO((ITransactionDB)null, (DralaTraController)null));
        }

        public void RenasceNaActivity(Type activity)
        {
            this.Finish();
            this.Log("Renascendo em: " + activity.ToString());
            // The intent is built on the application context, and starting an activity from
            // outside an activity context requires NewTask.
            var i = new Intent(Android.App.Application.Context, activity);
            i.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            // SetFlags replaces the flags added on the line above, so the final set is NewTask,
            // ClearTop and ClearTask. With NewTask, ClearTask clears the existing task, so the
            // target activity becomes the only one in it.
            i.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.ClearTask);
            this.StartActivity(i);
        }

        private void MataInicializaApp()
        {
            this.Finish();
            this.Log("Inicializando em: " + this.Class.SimpleName);
            // The activity finishes and then the process ends with exit code 0. KillProcess
            // targets this same process through its own pid.
            System.Environment.Exit(0);
            global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
        }
    }
}
