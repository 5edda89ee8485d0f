namespace MassSpectrometerClassLibrary
{
    public enum MSInstrumentType
    {
        PreQuattro,
        Current
    }

    public class MSInstrument
    {
        private MSInstrumentType instrumentType = MSInstrumentType.Current;
        public MSInstrumentType InstrumentType
        {
            get { return instrumentType; }
            set { instrumentType = value; }
        }
    }

    /// <summary>
    /// Settings shared by the whole program; the host program sets the current instrument.
    /// </summary>
    public static class MSGlobals
    {
        private static MSInstrument currentInstrument = new MSInstrument();
        public static MSInstrument CurrentInstrument
        {
            get { return currentInstrument; }
            set { currentInstrument = value; }
        }
    }
}
