namespace Phonics
{
    /// <summary>
    /// One quiz tile before shuffling: the word it shows and the index of the gap it answers
    /// (-1 for a wrong tile).
    /// </summary>
    public class ShuffleInfo
    {
        public int correctWordIndex;
        public string word;
    }
}
