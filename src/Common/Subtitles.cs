/*
 * Shows timed subtitles for numbered dictaphone recordings in a shared UI text. PlaySubtitles
 * selects a list of sentences from a static table keyed by number, and Play shows the first
 * sentence. After that, Update adds frame time to a running clock and moves to the next sentence
 * each time the clock passes the current sentence's end time. When the list runs out, it clears
 * the text and stops. The static entry points reach one component through the Toolbox singleton,
 * so every caller shares the same sentence list, index and clock, and a new call replaces whatever
 * is playing.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    public class Subtitles : MonoBehaviour
    {
        #region Statics

        /// <summary>
        /// Static calls reach the component returned by the Toolbox singleton's GetOrAdd, so
        /// PlaySubtitles and StopSubtitles act on that shared component's state.
        /// </summary>
        private static Subtitles Instance => Singleton<Toolbox>.Instance.GetOrAdd<Subtitles>();

        /// <summary>
        /// This is a pale blue-white. In entry 3 a run of lines uses it so they stand apart from
        /// the default white lines.
        /// </summary>
        private static readonly Color SecondaryColor = new Color(0.8f, 0.8f, 1f);

        /// <summary>
        /// Holds one subtitle line with the color it is drawn in and the time at which it ends.
        /// </summary>
        public readonly struct Sentence
        {
            /// <summary>
            /// Seconds since Play at which this line is replaced. The clock is never reset between
            /// lines, so the values in each list must rise from one line to the next.
            /// </summary>
            public readonly float MaxTime;
            public readonly Color Color;
            public readonly string Text;

            /// <summary>
            /// When no color is given, the line is drawn in white.
            /// </summary>
            public Sentence(float maxTime, string text)
            {
                MaxTime = maxTime;
                Color = Color.white;
                Text = text;
            }

            public Sentence(float maxTime, Color color, string text)
            {
                MaxTime = maxTime;
                Color = color;
                Text = text;
            }
        }

        /// <summary>
        /// Keys are the dictaphone numbers 1 to 9 passed to PlaySubtitles. Some lines carry color
        /// tags for Unity rich text.
        /// </summary>
        public static readonly Dictionary<int, List<Sentence>> DictaphoneSentences = new Dictionary<int, List<Sentence>>()
        {
            #region James Stone

            {
                1, new List<Sentence>()
                {
                    new Sentence(2.3f, "- Journal de bord de la famille Stone -"),
                    new Sentence(5.4f, "Ici James, et nous sommes au treizième jour de l'expédition."),
                    new Sentence(7.8f, "Pour le moment, la famille se porte bien,"),
                    new Sentence(11f, "et notre séjour à bord du Sentinelle se passe à merveille."),
                    new Sentence(14.0f, "Bon, malheureusement, pour ma part, aujourd'hui ça n'a pas été"),
                    new Sentence(16.5f, "une partie de plaisir dans la salle des machines."),
                    new Sentence(19.4f, "Nous avons eu un problème de tension sur le générateur 6,"),
                    new Sentence(22.0f, "et je ne sais pas trop d'où le problème peut venir."),
                    new Sentence(25.0f, "Peut-être, qu'il faut que j'essaie de revoir les branchements"),
                    new Sentence(27f, "de tous les fusibles sur le panneau de contrôle."),
                    new Sentence(28.8f, "Peut-être que cela fonctionnera..."),
                    new Sentence(32f, "En tout cas, j'espère que ce problème sera réglé au plus vite."),
                    new Sentence(36f, "C'est tout pour aujourd'hui, c'était James, terminé."),
                }
            },
            #endregion

            #region Gérald Carachen

            {
                2, new List<Sentence>()
                {
                    new Sentence(2.7f, "Bon, ça y est, nous sommes réveillés."),
                    new Sentence(5f, "Notre voyage en direction de la base humaine sur Heaven"),
                    new Sentence(6.6f, "peut enfin commencer."),
                    new Sentence(9f, "La vie sur le vaisseau se passe à merveille,"),
                    new Sentence(11.5f, "je suis accompagné d'un collègue; un ami."),
                    new Sentence(14.6f, "Nous sommes tous les deux ingénieurs au sein de l'entreprise Bastet,"),
                    new Sentence(17.9f, "qui a énormément travaillé sur ce bon gros vaisseau."),
                    new Sentence(20.6f, "J'aime bien aller me retrouver seul dans la salle commune,"),
                    new Sentence(23.8f, "et pouvoir m'asseoir, écouter, regarder tous ces hommes et femmes"),
                    new Sentence(26.4f, "venant des 4 coins du globe, et par dessus tout :"),
                    new Sentence(29f, "J'aime encore plus contempler l'espace en écoutant"),
                    new Sentence(32f, "une bonne vieille radio, parfaite pour des dimanches pluvieux."),
                    new Sentence(35f, "Voilà, c'est fini pour aujourd'hui à bord du Sentinelle."),
                    new Sentence(36f, "Terminé."),
                }
            },
            #endregion

            #region Lieutenant

            {
                3, new List<Sentence>()
                {
                    new Sentence(2f, "C'est vraiment bizarre mon lieutenant."),
                    new Sentence(3.5f, "Nous sommes presque arrivés mais nous ne recevons"),
                    new Sentence(5.5f, "aucun signal de la base depuis 5 jours."),
                    new Sentence(6.7f, "Que faisons-nous ?"),
                    new Sentence(9.3f, SecondaryColor, "Vous allez donc leur envoyer un signal crypté de niveau 3 et,"),
                    new Sentence(11.4f, SecondaryColor, "nous allons attendre une réponse de leur part."),
                    new Sentence(12.8f, SecondaryColor, "Tenez-moi au courant au plus vite."),
                    new Sentence(14.2f, "D'accord mon lieutenant."),
                }
            },
            #endregion

            #region Lise Hills

            {
                4, new List<Sentence>()
                {
                    new Sentence(2.5f, "- Journal de bord, ici Lise Hills -"),
                    new Sentence(6.1f, "Et nous sommes au 33ème jour après le réveil de l'équipage."),
                    new Sentence(9.3f, "Les tensions augmentent de jour en jour au sein du Sentinelle."),
                    new Sentence(12.5f, "Je ne sais pas de quoi cela peut venir mais,"),
                    new Sentence(16.1f, "tout le monde sait, ou, du moins, comprend qu'il se passe quelque chose."),
                    new Sentence(19.3f, "En tant qu'ingénieur, je n'ai pas accès à toutes les informations"),
                    new Sentence(21f, "qui circulent au sein du commandement."),
                    new Sentence(27f, "Mais de ce que l'on raconte, la base Heaven aurait été attaquée par..."),
                    new Sentence(29f, "Une forme de vie inconnue."),
                    new Sentence(31.6f, "Bon, j'espère que ce ne sont que des rumeurs et que"),
                    new Sentence(34f, "tout se passera bien sur Heaven."),
                    new Sentence(36.5f, "C'est terminé pour aujourd'hui, à la prochaine !"),
                }
            },
            #endregion

            #region Bob Peterson

            {
                5, new List<Sentence>()
                {
                    new Sentence(4.6f, "- Enregistrement numéro 32.5, <color=yellow>Bob Peterson</color> -"),
                    new Sentence(7.8f, "Aujourd'hui, j'ai commencé à réparer le module de génération"),
                    new Sentence(9.3f, "de l'oxygène du vaisseau."),
                    new Sentence(12.0f, "Mais j'ai été dérangé par <color=yellow>Abbie</color>, ma fille de <color=yellow>6</color> ans,"),
                    new Sentence(14.0f, "qui fouillait dans tous les dossiers de ma cabine."),
                    new Sentence(17.3f, "Y'a un truc bizarre que je ne comprends pas, très peu d'oxygène"),
                    new Sentence(19.7f, "se génère sur le vaisseau, c'est sûrement à cause d'un problème"),
                    new Sentence(22.0f, "de tension électrique ou un problème similaire."),
                    new Sentence(24.2f, "Mais je n'ai rien remarqué d'anormal de ce côté-là,"),
                    new Sentence(26.0f, "faut que je vois ça avec Anthony."),
                    new Sentence(28.2f, "Heureusement, on a encore assez de bouteilles d'oxygène"),
                    new Sentence(30.6f, "pour tenir pas mal de temps, mais il va quand même falloir"),
                    new Sentence(32.0f, "résoudre ça le plus vite possible,"),
                    new Sentence(34.0f, "sinon on risque d'épuiser nos réserves."),
                    new Sentence(38.1f, "Hier, mon fils, <color=yellow>Thomas</color>, fêtait ses <color=yellow>13</color> ans."),
                    new Sentence(40.5f, "Je l'ai appelé en visioconférence pour lui souhaiter,"),
                    new Sentence(42.6f, "il a bien grandi depuis la dernière fois."),
                    new Sentence(45.4f, "J'ai hâte qu'on se retrouve tous ensemble, enfin..."),
                    new Sentence(48.0f, "Presque tous..."),
                }
            },
            #endregion

            #region Lou Alvar

            {
                6, new List<Sentence>()
                {
                    new Sentence(3.7f, "Nous sommes attaqués."),
                    new Sentence(6.3f, "Beaucoup de personnes sont mortes, c'est un vrai massacre."),
                    new Sentence(8.9f, "Certaines parties du vaisseau ont été cédées"),
                    new Sentence(10.3f, "car elles sont devenues trop dangereuses."),
                    new Sentence(14.6f, "Le reste de l'équipage s'apprête à fuir grâce aux capsules de sauvetage."),
                    new Sentence(18.5f, "Je ne sais même pas si quelqu'un tombera un jour sur cet enregistrement."),
                    new Sentence(20.3f, "C'était Lou Alvar."),
                    new Sentence(22.2f, "Adieu."),
                }
            },
            #endregion

            #region David Evans

            {
                7, new List<Sentence>()
                {
                    new Sentence(4.5f, "- Ici David Evans - Bordel, c'est la merde."),
                    new Sentence(7.5f, "Le Sentinelle est attaqué par plusieurs vaisseaux aliens."),
                    new Sentence(9.6f, "Une escouade armée est apparue devant moi."),
                    new Sentence(11.7f, "Ils sont équipés d'une armure très avancée mais qui ressemble"),
                    new Sentence(13.7f, "à une technologie très proche de ce que l'on connaît sur Terre."),
                    new Sentence(16.4f, "Je n'avais pas l'impression de voir des aliens mais... Des humains !"),
                    new Sentence(19.7f, "J'ai réussi à leur échapper mais ce ne fut pas le cas pour tout le monde."),
                    new Sentence(22.0f, "Le reste de l'équipage s'enfuit dans les capsules de sauvetage"),
                    new Sentence(24.0f, "en direction de la base Heaven."),
                }
            },
            #endregion

            #region Victor Gala

            {
                8, new List<Sentence>()
                {
                    new Sentence(3.7f, "- Ici Victor, de la famille Gala -"),
                    new Sentence(6.1f, "Je fais cet audio car de plus en plus d'événements"),
                    new Sentence(8.2f, "étranges commencent à se produire dans le vaisseau."),
                    new Sentence(10.5f, "On s'est retrouvés dans le noir pendant plusieurs heures."),
                    new Sentence(13.5f, "Soi-disant, un imprévu avec les machines."),
                    new Sentence(15.1f, "Mais c'est dur à croire."),
                    new Sentence(17.5f, "Surtout depuis que j'ai entendu parler de cette rumeur."),
                    new Sentence(20.9f, "Le Haut Commandement aurait reçu un audio terrifiant"),
                    new Sentence(22.7f, "venant de la base Heaven."),
                    new Sentence(24.1f, "Illisible."),
                    new Sentence(26.4f, "Pas à cause d'un problème technique."),
                    new Sentence(31.2f, "Mais, parce qu'il était impossible d'entendre autre chose que des cris."),
                    new Sentence(34.6f, "Depuis que les passagers ont entendu parler de cette rumeur,"),
                    new Sentence(37.2f, "l'ambiance est devenue pesante."),
                    new Sentence(39.8f, "J'espère simplement que ces problèmes vont cesser,"),
                    new Sentence(42.3f, "et ce jusqu'à la fin du voyage."),
                    new Sentence(44.5f, "Victor Gala, terminé."),
                }
            },
            #endregion

            #region Yuri

            {
                9, new List<Sentence>()
                {
                    new Sentence(2.5f, "- Journal de bord de Yuri -"),
                    new Sentence(4.5f, "Ca y est, c'est terminé."),
                    new Sentence(6.9f, "Tous les colons sont enfin réveillés de leur sommeil."),
                    new Sentence(11.5f, "Bon, tous, sauf un, le pod N-84B."),
                    new Sentence(13.6f, "Celui-ci a eu un léger problème."),
                    new Sentence(15.8f, "Son heure d'ouverture n'est pas prévue comme les autres,"),
                    new Sentence(17.8f, "et nous ne pouvons pas l'ouvrir manuellement."),
                    new Sentence(21.9f, "Malheureusement pour lui, il va rater quelques jours à bord du Sentinelle."),
                    new Sentence(25.0f, "Et va juste pouvoir faire une petite sieste plus longtemps."),
                    new Sentence(26.7f, "Bon, voilà qui est fait."),
                    new Sentence(29.0f, "C'était Yuri, terminé.")
                }
            }

            #endregion
        };

        #endregion

        /// <summary>
        /// Taken in Awake from the subtitlesText field of the first UI object found in the scene.
        /// Every line and every clear is written here.
        /// </summary>
        private Text _text;
        /// <summary>
        /// Update does nothing while this is false. Play sets it, and reaching the end of the list
        /// or StopSubtitles clears it.
        /// </summary>
        private bool _playing;

        /// <summary>
        /// Points at a list in DictaphoneSentences. PlaySubtitles sets it, and Play reads it, so
        /// Play fails if it has not been set.
        /// </summary>
        private List<Sentence> _sentences;

        /// <summary>
        /// Index of the line on screen. It equals Count for one moment at the end, just before
        /// playback stops.
        /// </summary>
        private int _currentSentence;
        /// <summary>
        /// Seconds since Play, added up across all lines. Each line's MaxTime is compared against
        /// it.
        /// </summary>
        private float _currentTime;

        private void Awake()
        {
            // This lookup runs once. If there is no UI object, the lookup fails here, before any
            // subtitles can play.
            _text = FindObjectOfType<UI>().subtitlesText;
        }

        private void Update()
        {
            // Idle frames return here, so the list and index are never read when nothing is
            // playing.
            if (!_playing)
            {
                return;
            }

            // The clock keeps running across lines. For entry 3, the first line stays until the
            // clock reaches 2 and the second until it reaches 3.5.
            _currentTime += Time.deltaTime;

            // A line is shown while the clock is still under its MaxTime. Only one line moves on
            // per frame, so after a long frame the later lines catch up one frame at a time.
            if (_currentTime < _sentences[_currentSentence].MaxTime)
            {
                return;
            }

            // In entry 3, index 7 ends at 14.2 seconds, so this step moves the index to 8, which
            // equals Count.
            _currentSentence++;

            // Once the index passes the last line, playback ends and the text is emptied instead
            // of reading past the list.
            if (_currentSentence >= _sentences.Count)
            {
                _playing = false;
                _text.text = "";
                return;
            }

            // The new line's text and color are set together, so a line from entry 3 drawn in the
            // secondary color does not carry that color over to a white line.
            _text.text = _sentences[_currentSentence].Text;
            _text.color = _sentences[_currentSentence].Color;
        }

        /// <summary>
        /// Starts the selected list from its first line and resets the clock, so calling it again
        /// replays from the start. An empty list fails at index 0.
        /// </summary>
        public void Play()
        {
            _playing = true;
            _currentSentence = 0;
            _currentTime = 0f;

            // The first line is shown at once instead of waiting for Update. This keeps the text
            // from staying blank until the first end time.
            _text.text = _sentences[0].Text;
            _text.color = _sentences[_currentSentence].Color;
        }

        /// <summary>
        /// A number that is not a key in DictaphoneSentences makes the dictionary indexer throw
        /// KeyNotFoundException. Any earlier playback is simply replaced.
        /// </summary>
        public static void PlaySubtitles(int dictaphoneNumber)
        {
            Subtitles subtitles = Instance;
            // The list is shared with the static table, not copied.
            subtitles._sentences = DictaphoneSentences[dictaphoneNumber];
            subtitles.Play();
        }

        /// <summary>
        /// Stopping leaves the index and clock as they are, which does no harm because Play resets
        /// both.
        /// </summary>
        public static void StopSubtitles()
        {
            Subtitles subtitles = Instance;
            subtitles._playing = false;
            // Clearing here blanks the text at once, since Update will not run its end-of-list
            // clear while playback is stopped.
            subtitles._text.text = "";
        }
    }
}
