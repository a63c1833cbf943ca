using System.Collections.Generic;

namespace Game.FA
{
    /// <summary>
    /// One GameFA row: the answer is the name of the right option's Toggle.
    /// </summary>
    public class QuestionData
    {
        public int qID;
        public string question;
        public List<string> optionList;
        public string answer;
    }
}
