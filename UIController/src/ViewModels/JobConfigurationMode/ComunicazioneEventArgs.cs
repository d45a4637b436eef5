/*
 * Event arguments carrying a string and one value of the nested pulsante enum, both set by the
 * constructor. Afterwards only the string can be replaced, through the Comunicazione setter, while
 * Pulsante is read-only.
 */
using System;

namespace UIController.ViewModels.JobConfigurationMode
{
   public  class ComunicazioneEventArgs :  EventArgs
    {
       
        
                    private string _comunicazione;
               
                    private ComunicazioneEventArgs.pulsante _pulsante;
               
             /// <summary>
             /// These are the six values a handler can find in Pulsante.
             /// </summary>
             public enum  pulsante
            {
                 scrivi, accetta, rifiuta, stampa, salva, reset
            }
             public ComunicazioneEventArgs(String s, ComunicazioneEventArgs.pulsante p)
             {
                 this._comunicazione = s;
                 this._pulsante = p;
             }
             public string Comunicazione
             {
                 get { return _comunicazione; }
                 set { _comunicazione = value; }
             }
             public ComunicazioneEventArgs.pulsante Pulsante
             {
                 get { return _pulsante; }
             }
             /// <summary>
             /// Returns the same stored string as Comunicazione, typed as object.
             /// </summary>
             public Object Comunicazione_b()
             {
                 return _comunicazione;
             }
   
    }
}
