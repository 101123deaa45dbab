/*
 * Holds one example entry read from table data. Words, pitches and translations each arrive as a
 * single string that is passed through SplitList to get a list, while audio and image are returned
 * as single trimmed strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Phonics
{
    public class BookResData : TableDataBase
    {
        public string id;

        public string example_word_list;
        public string example_pitch_list;
        public string example_translation_list;
        public string example_audio;
        public string example_image;

        public string GetId()
        {
            // Trim throws when the field is null; the same holds for the audio and image getters.
            return this.id.Trim();
        }

        public List<string> GetExampleWords()
        {
            return SplitList(this.example_word_list);
        }

        public List<string> GetExamplePitches()
        {
            return SplitList(this.example_pitch_list);
        }

        public List<string> GetExampleTranslations()
        {
            return SplitList(this.example_translation_list);
        }

        public string GetExampleAudio()
        {
            return this.example_audio.Trim();
        }

        public string GetExampleImage()
        {
            return this.example_image.Trim();
        }
    }
}
