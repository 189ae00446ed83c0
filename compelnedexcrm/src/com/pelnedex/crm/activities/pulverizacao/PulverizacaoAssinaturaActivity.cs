/*
 * Captures or shows one signature of a spray-application record, kept in the shared
 * PulverizacaoController.PulverizacaoNovaEntidade.ListAssinaturas list. OnCreate reads the "tipo"
 * extra, picks the title and looks for a stored signature of that type. If none exists, a fresh
 * entry is prepared and the drawing pad is shown; otherwise the stored PNG bytes are displayed and
 * saving is disabled. The save button writes the pad into the list and closes the screen, while
 * the clear button returns to drawing mode and drops any stored entry. A null TipoAssinatura marks
 * an entry that is not yet in the list.
 */
using System;
using Android.OS;
using SignaturePad;
using Android.App;
using System.Linq;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.utils;
using System.IO;
using Android.Graphics;
using Android.Views.Animations;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.pulverizacao
{
    [Activity(Label = "PulverizacaoAssinaturaActivity")]
    public class PulverizacaoAssinaturaActivity : CRMActivity
    {
        TableRow _boxSignature;
        TableRow _boxImageSignature;
        ImageView _imageSignature;
        Button btnSave;
        /// <summary>
        /// The signature type this screen edits; it decides the title and which list entries are
        /// read, replaced or removed.
        /// </summary>
        PulverizacaoNovaImagemEnum tipoAssinatura;
        /// <summary>
        /// The entry being edited, either newly created or the one found in the list during
        /// OnCreate; its TipoAssinatura tells the handlers which case applies.
        /// </summary>
        PulverizacaoNovaAssinatura PulverizacaoNovaAssinatura;
        AlertDialog.Builder builder;

        public PulverizacaoAssinaturaActivity() : base(Resource.String.PulverizacaoAssinaturaActivity, string.Empty, true) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.PulverizacaoAssinaturaActivity);
            _boxSignature = FindViewById<TableRow>(Resource.Id.boxSignature);
            _boxImageSignature = FindViewById<TableRow>(Resource.Id.boxImageSignature);
            _imageSignature = FindViewById<ImageView>(Resource.Id.imageSignature);
            btnSave = FindViewById<Button>(Resource.Id.btnSave);
            SignaturePadView signature = FindViewById<SignaturePadView>(Resource.Id.signature);
            View _signaturePad = FindViewById<View>(Resource.Id.signaturePad);
            _signaturePad.SetBackgroundColor(Color.White);

            // The pad's own prompt, caption and clear label are hidden, because clearing goes
            // through the separate btnClear instead.
            signature.SignaturePrompt.Visibility = ViewStates.Gone;
            signature.Caption.Visibility = ViewStates.Gone;
            signature.BackgroundColor = Color.White;

            signature.StrokeColor = Color.Black;
            signature.StrokeWidth = 4;
            signature.ClearLabel.Text = "";
            signature.ClearLabel.Visibility = ViewStates.Gone;
            // A missing extra yields 0, which is cast like any other value. A number that matches
            // none of the three checks below leaves the title unchanged.
            tipoAssinatura = (PulverizacaoNovaImagemEnum)Intent.GetIntExtra("tipo", 0);
            if (tipoAssinatura == PulverizacaoNovaImagemEnum.RECEITA_AGRONOMICA)
            {
                SetTitle(Resource.String.pulverizacao_nova_assinatura_ReceitaAgronomica);
            }
            if (tipoAssinatura == PulverizacaoNovaImagemEnum.CLIENTE)
            {
                SetTitle(Resource.String.pulverizacao_nova_assinatura_Cliente);
            }
            if (tipoAssinatura == PulverizacaoNovaImagemEnum.RESPONSAVEL_TECNICO)
            {
                SetTitle(Resource.String.pulverizacao_nova_assinatura_ResponsavelTecnico);
            }
            // Fewer than one match means no signature of this type has been saved yet, so the pad
            // is shown and a blank entry is prepared.
            if (PulverizacaoController.PulverizacaoNovaEntidade.ListAssinaturas.Where(x => x.TipoAssinatura == tipoAssinatura).Count() < 1)
            {
                PulverizacaoNovaAssinatura = new PulverizacaoNovaAssinatura();

                _boxImageSignature.Visibility = ViewStates.Gone;
                signature.BackgroundImageView.SetAdjustViewBounds(true);
                var bkgLayout = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
                bkgLayout.AddRule(LayoutRules.CenterInParent);
                signature.BackgroundImageView.LayoutParameters = bkgLayout;
            }
            else
            {
                // If several entries share the type, only the first is shown here, while a later
                // save updates all of them.
                PulverizacaoNovaAssinatura = PulverizacaoController.PulverizacaoNovaEntidade.ListAssinaturas.Where(x => x.TipoAssinatura == tipoAssinatura).FirstOrDefault();

                _boxImageSignature.Visibility = ViewStates.Visible;
                _imageSignature.SetImageBitmap(DroidUtils.ByteArrayToBitmap(PulverizacaoNovaAssinatura.Assinatura));

                _boxSignature.Visibility = ViewStates.Gone;
                // A stored signature is view-only: save stays dimmed and disabled until the clear
                // confirmation switches back to the pad.
                btnSave.Alpha = (float)0.3;
                btnSave.Enabled = false;
            }
            btnSave.Click += (sender, args) =>
            {
                // Save acts only while the pad is visible; otherwise nothing is written and the
                // screen stays open.
                if (_boxSignature.Visibility == ViewStates.Visible)
                {
                    // Saving an empty pad deletes the entry of this type, but only when the entry
                    // was taken from the list (non-null type).
                    if (signature.IsBlank)
                    {
                        if (PulverizacaoNovaAssinatura.TipoAssinatura != null)
                        {
                            PulverizacaoController.PulverizacaoNovaEntidade.ListAssinaturas.Remove(PulverizacaoNovaAssinatura);
                        }
                    }
                    else
                    {
                        using MemoryStream stream = new MemoryStream();
                        // The pad image is encoded as PNG into memory; the quality value of 100
                        // has no effect, because PNG is lossless.
                        signature.GetImage(true, false).Compress(Bitmap.CompressFormat.Png, 100, stream);

                        // A null type means the entry is new, so it is filled in and appended.
                        // Otherwise every list item of this type gets the new bytes, each from its
                        // own ToArray copy.
                        if (PulverizacaoNovaAssinatura.TipoAssinatura == null)
                        {
                            PulverizacaoNovaAssinatura.IDPulverizacaoNova = PulverizacaoController.PulverizacaoNovaEntidade.IDPulverizacaoNova;
                            PulverizacaoNovaAssinatura.TipoAssinatura = tipoAssinatura;
                            PulverizacaoNovaAssinatura.Assinatura = stream.ToArray();

                            PulverizacaoController.PulverizacaoNovaEntidade.ListAssinaturas.Add(PulverizacaoNovaAssinatura);
                        }
                        else
                        {
                            foreach (PulverizacaoNovaAssinatura item in PulverizacaoController.PulverizacaoNovaEntidade.ListAssinaturas)
                            {
                                if (item.TipoAssinatura == tipoAssinatura)
                                {
                                    item.IDPulverizacaoNova = PulverizacaoController.PulverizacaoNovaEntidade.IDPulverizacaoNova;
                                    item.Assinatura = stream.ToArray();
                                }
                            }
                        }
                    }
                    // The screen closes after any save from the pad, including the removal case.
                    this.Finish();
                }
            };
            Button btnClear = FindViewById<Button>(Resource.Id.btnClear);
            btnClear.Click += ClearLabel_Click;
            btnClear.Dispose();
        }

        /// <summary>
        /// Back closes the screen without saving, so any drawn strokes are discarded.
        /// </summary>
        public override void OnBackPressed()
        {
            this.Finish();
        }

        void ClearLabel_Click(object sender, EventArgs e)
        {
            // A non-null type means a stored signature is displayed. Clearing it therefore asks
            // for confirmation and, once confirmed, removes the entry from the shared list at
            // once, before any save.
            if (PulverizacaoNovaAssinatura.TipoAssinatura != null)
            {
                abreConfirmacao(ref builder, Resource.String.menu_consultagrupoAcesso_msgLimpar, Resource.String.yes_no,
                delegate (object s1, Android.Content.DialogClickEventArgs e1)
                {
                    _boxSignature.Visibility = ViewStates.Visible;
                    _boxImageSignature.Visibility = ViewStates.Gone;
                    _imageSignature.SetImageBitmap(null);
                    btnSave.Alpha = (float)1;
                    btnSave.Enabled = true;
                    SignaturePadView signature = FindViewById<SignaturePadView>(Resource.Id.signature);
                    signature.Clear();
                    PulverizacaoController.PulverizacaoNovaEntidade.ListAssinaturas.Remove(PulverizacaoNovaAssinatura);
                    // A fresh entry with no type makes the next save take the append branch.
                    PulverizacaoNovaAssinatura = new PulverizacaoNovaAssinatura();
                    signature.BackgroundImageView.SetImageBitmap(null);
                },
                delegate (object s2, Android.Content.DialogClickEventArgs e2)
                {
                });
            }
            else
            {
                // When nothing is stored yet, the pad is simply wiped and the pending entry
                // replaced without asking.
                SignaturePadView signature = FindViewById<SignaturePadView>(Resource.Id.signature);
                signature.Clear();
                PulverizacaoNovaAssinatura = new PulverizacaoNovaAssinatura();
                signature.BackgroundImageView.SetImageBitmap(null);
            }
        }
    }
}
