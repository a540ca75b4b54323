namespace ValneVoPlugin
{
    public class Musik
    {
        // Properti untuk valneVoPlay
        public static bool valneVoPlay
        {
            get { return true; } // Selalu mengembalikan true
        }
    }
}
